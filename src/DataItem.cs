/// <summary>
/// An item that wraps a database record, with an amount.
/// </summary>
public class DataItem : BaseItem
{
    public DataItem(Data data, int amount = 1)
    {
        this.data = data;
        this.amount = amount;
    }

    public Data data { get; protected set; }

    /// <summary>
    /// Points the item at the record with this id in the same table as its current record.
    /// </summary>
    public virtual void SetId(int id)
    {
        if (data != null)
        {
            data = CalriRio.DatabaseManager.GetData(data.GetType(), id);
        }
    }
}
