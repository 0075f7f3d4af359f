/// <summary>
/// A scroll list whose rows can be selected; the confirm button acts on the selected rows.
/// </summary>
public class UIScrollSelectableSlots : UIScrollSlots
{
    public virtual void OnConfirmClick()
    {
        Hide();
    }
}
