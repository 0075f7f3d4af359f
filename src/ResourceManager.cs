using System.Collections.Generic;
using UnityEngine.Events;
using CalriRio;

/// <summary>
/// The player's resources (feather, metal, stone, wood), kept in the game save as type to amount.
/// </summary>
public static class ResourceManager
{
    private const string GS_OWNED_RESOURCES = "ownedResourcesDict";

    private static Dictionary<ResourceType, ResourceItem> _ownedResourceDict = new Dictionary<ResourceType, ResourceItem>();

    public static event UnityAction<ResourceItem> resourceUpdatedEvent;

    /// <summary>
    /// The confirmation of the last purchase that costs resources.
    /// </summary>
    private static Message _confirmMessage;

    static ResourceManager()
    {
        Load();
        GameSaveManager.gameSaveUpdatedEvent += Load;
    }

    private static void Load()
    {
        _ownedResourceDict.Clear();
        foreach (var kvPair in GameSaveManager.GetIntDictionary(GS_OWNED_RESOURCES))
        {
            var resourceItem = GetResourceItem((ResourceType)kvPair.Key);
            if (null != resourceItem)
            {
                resourceItem.SetAmount(kvPair.Value);
            }
        }
    }

    private static void Write()
    {
        var resourceDict = new Dictionary<int, int>();
        foreach (var resourceItem in _ownedResourceDict.Values)
        {
            resourceDict.Add((int)resourceItem.resourceType, resourceItem.amount);
        }
        GameSaveManager.SetIntDictionary(GS_OWNED_RESOURCES, resourceDict, SyncBehaviour.AutoSync);
    }

    /// <summary>
    /// The player's own item of this resource (amount 0 when none is held), or null for a type with
    /// no data.
    /// </summary>
    public static ResourceItem GetResourceItem(ResourceType resourceType)
    {
        ResourceItem resourceItem;
        if (!_ownedResourceDict.TryGetValue(resourceType, out resourceItem))
        {
            var resourceData = ResourceDatabase.GetData(resourceType);
            if (null == resourceData)
            {
                return null;
            }
            resourceItem = new ResourceItem(resourceData, 0);
            _ownedResourceDict.Add(resourceType, resourceItem);
        }
        return resourceItem;
    }

    public static int GetResourceAmount(ResourceType resourceType)
    {
        var resourceItem = GetResourceItem(resourceType);
        return null != resourceItem ? resourceItem.amount : 0;
    }

    public static bool CheckResource(ResourceType resourceType, int amount)
    {
        return GetResourceAmount(resourceType) >= amount;
    }

    /// <summary>
    /// Pass write false to batch several changes before the last one writes the save.
    /// </summary>
    public static bool Add(ResourceType resourceType, int amount, bool write = true)
    {
        var resourceItem = GetResourceItem(resourceType);
        if (null == resourceItem)
        {
            return false;
        }
        resourceItem.AddAmount(amount);
        Updated(resourceItem, write);
        return true;
    }

    /// <summary>
    /// Takes the amount when held; false and nothing taken otherwise.
    /// </summary>
    public static bool Remove(ResourceType resourceType, int amount, bool write = true)
    {
        if (!CheckResource(resourceType, amount))
        {
            return false;
        }
        var resourceItem = GetResourceItem(resourceType);
        resourceItem.AddAmount(-amount);
        Updated(resourceItem, write);
        return true;
    }

    private static void Updated(ResourceItem resourceItem, bool write)
    {
        if (write)
        {
            Write();
        }
        if (resourceUpdatedEvent != null) resourceUpdatedEvent(resourceItem);
    }

    /// <summary>
    /// Asks in the message box for a purchase that costs resources; its OK runs the purchase check
    /// of the item (a GadgetItem or a WorldItem), which spends and closes it.
    /// </summary>
    public static void ShowConfirm(string title, BaseItem item, List<ResourceItem> requiredList)
    {
        var gadgetItem = item as GadgetItem;
        var worldItem = item as WorldItem;
        var lines = new List<string>();
        foreach (var resourceItem in requiredList)
        {
            lines.Add(string.Format("{0} {1}", resourceItem.amount, LocalizeUtils.LocalizePlural(TermCategory.Resource, resourceItem.resourceType, resourceItem.amount)));
        }
        var cost = null != gadgetItem ? gadgetItem.cost : worldItem.cost;
        if (null != cost)
        {
            lines.Add(cost.amountFullString);
        }
        _confirmMessage = new Message()
        {
            title = title,
            content = string.Join("\n", lines),
            confirmCallback = () =>
            {
                if (null != gadgetItem) GadgetManager.PurchaseGadgetCheck(gadgetItem);
                else WorldManager.PurchaseWorldCheck(worldItem);
            }
        };
        ToggleConfirm(true);
    }

    /// <summary>
    /// Shows the confirmation, or closes it if it is still shown.
    /// </summary>
    public static void ToggleConfirm(bool doShow = true)
    {
        if (doShow)
        {
            _confirmMessage.Show();
        }
        else if (null != _confirmMessage && UIMessage.isInstanceShown && UIMessage.currentMessage == _confirmMessage)
        {
            UnityEngine.Object.FindObjectOfType<UIMessage>().Hide();
        }
    }
}
