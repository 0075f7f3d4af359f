using UnityEngine;
using CalriRio;

/// <summary>
/// One dungeon of the dungeon screen: its name and its lock. A press enters it.
/// </summary>
public class UIDungeonSlot : UISlot
{
    [SerializeField]
    UILabel _nameLabel;

    [SerializeField]
    GameObject _lockGO;

    DungeonData _dungeonData;

    public void Set(DungeonData dungeonData)
    {
        _dungeonData = dungeonData;
        _nameLabel.text = LocalizeUtils.Localize(TermCategory.Dungeon, dungeonData.name);
        _lockGO.SetActive(!DungeonManager.IsDungeonUnlocked(dungeonData));
    }

    public void OnClick()
    {
        DungeonManager.EnterDungeon(_dungeonData);
    }
}
