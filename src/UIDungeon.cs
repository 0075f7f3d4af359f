using System.Collections.Generic;
using CalriRio;

/// <summary>
/// The dungeon screen: a slot for each dungeon of the data, with its lock. A press enters one;
/// Back returns to the main menu.
/// </summary>
public class UIDungeon : UIScrollSlots
{
    void Awake()
    {
        DungeonManager.uiToggledEvent += Toggle;
    }

    void OnDestroy()
    {
        DungeonManager.uiToggledEvent -= Toggle;
    }

    protected override void Toggle(bool doShow)
    {
        base.Toggle(doShow);
        if (doShow)
        {
            List<DungeonData> dungeonDataList = DungeonManager.dungeonDataList;
            for (int i = 0; i < dungeonDataList.Count; i++)
            {
                ((UIDungeonSlot)GetSlot(i)).Set(dungeonDataList[i]);
            }
            ResetPosition(true);
        }
    }

    public override void OnBackClick()
    {
        DungeonManager.ToggleUI(false);
    }
}
