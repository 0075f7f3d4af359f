/*
 * Item wrapper around consumable data: SetId looks the data up by id, and Obtain passes the held
 * amount to ConsumableManager under the data's consumable type.
 */
using UnityEngine;


public class ConsumableItem : DataItem
{
    public ConsumableItem() : base(null) { } // Parameterless constructor
    public ConsumableItem(Data data, int amount = 1) : base(data, amount) { }

    public ConsumableData consumableData { get { return (ConsumableData)data; } }

    public override void SetId(int id)
    {
        data = ConsumableDatabase.GetData(id);

        if (data == null)  // If the model could not be found then default to the default model
        {
            data = ConsumableDatabase.GetData(1);  // Default model
        }
    }
    public void Consume()
    {
        amount--;
        // Using amount as its own upper bound only floors it at zero: an amount of 0 becomes -1,
        // then 0 again.
        amount = Mathf.Clamp(amount, 0, amount);
    }

    public override bool Obtain()
    {
        return ConsumableManager.AddConsumable(consumableData.consumableType, amount);
    }

    public override string ToString()
    {
        return string.Format("[ConsumableItem: consumableData.id={0} amount={1}]", consumableData.id, amount);
    }
}
