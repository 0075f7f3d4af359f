using UnityEngine;

/// <summary>
/// The detail of the dungeon entered: its name, over its map until its battle is prepared.
/// </summary>
public class UIDungeonDetail : UIBase
{
    [SerializeField]
    UILabel _nameLabel;

    void Awake()
    {
        DungeonManager.detailUIToggledEvent += Toggle;
    }

    void OnDestroy()
    {
        DungeonManager.detailUIToggledEvent -= Toggle;
    }

    protected override void Toggle(bool doShow)
    {
        base.Toggle(doShow);
        if (doShow)
        {
            _nameLabel.text = LocalizeUtils.Localize(TermCategory.Dungeon, DungeonManager.selectedDungeonItem.dungeonData.name);
        }
    }
}
