/// <summary>
/// Item that carries a star amount, which defaults to one.
/// </summary>
public class EndlessDropItem : BaseItem
{
	public EndlessDropItem(int amount = 1)
	{
        this.amount = amount;
	}
}
