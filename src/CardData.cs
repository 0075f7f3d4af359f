/*
 * Holds one card row parsed from seventeen string columns, with textures and the prefab loaded
 * from Resources on first access and cached in private fields. FeedData fills the properties in
 * column order, prefixes the prefab path with a folder constant, derives rarity from rank and lets
 * the last column decide the return value. GetMaxRank follows evolveToId links through
 * CardDatabase.GetData, and the localized properties pass name and description as terms.
 */
using UnityEngine;

public class CardData : Data
{
    /// <summary>
    /// Both icon getters join their folder with the same iconName, so a card needs an image of that
    /// name in each folder.
    /// </summary>
    public const string         DIR_RESOURCES_TEXTURES = "Sprites/WeaponLow/";
    public const string         DIR_RESOURCES_TEXTURES_HIGH = "Sprites/Weapon/";

    public enum Group
    {
        None = 0,
        Ballista,
        Block,
        Rockfall,
        GoldMaker,
        Cannon,
        Trap,
        Wall,
        Spinner,
        Thrower,
        Tower,
        Bomb,
        Hammer
    }

    public enum PlacementType
    {
        TopBlock = 0,
        SideBlock,
        AnyBlock,
        Path,
        None
    }

    /// <summary>
    /// Each cache stays null until its getter first runs. A failed load leaves it null, so the next
    /// access calls Resources.Load again. A destroyed or unloaded asset also compares equal to null
    /// under Unity's equality, which triggers a reload.
    /// </summary>
    private Texture2D           _iconTexture            = null;
    private Texture2D           _highIconTexture        = null;
    private GameObject          _towerPrefab            = null;

    public string               name { get; private set; }
    public string               description { get; private set; }
    public Group                group { get; private set; }
    public string               iconName { get; private set; }
    public string               prefabName { get; private set;}
    public int                  rank { get; private set; }
    public int                  evolveToId { get; private set; }

    public PlacementType        placement { get; private set;}

    public int                  buildGoldsBase { get; private set;}
    public float                buildGoldsIncrement { get; private set;}
    public float                buildGoldsDecrement { get; private set;}
    public int                  damage { get; private set;}
    public float                range { get; private set;}
    public int                  hp { get; private set;}
    public bool                 allowedInGoldRush { get; private set;}
    public Rarity               rarity { get; private set; }

    public float                buildCostDelta { get; private set; }

    public Texture2D            iconTexture
    {
        get
        {
            if (_iconTexture == null)
            {
                _iconTexture = UnityEngine.Resources.Load<Texture2D>(DIR_RESOURCES_TEXTURES + iconName);
            }

            return _iconTexture;
        }
    }

    public Texture2D            highIconTexture
    {
        get
        {
            if (_highIconTexture == null)
            {
                _highIconTexture = UnityEngine.Resources.Load<Texture2D>(DIR_RESOURCES_TEXTURES_HIGH + iconName);
            }

            return _highIconTexture;
        }
    }

    public GameObject           towerPrefab
    {
        get
        {
            if (_towerPrefab == null)
            {
                _towerPrefab = UnityEngine.Resources.Load<GameObject>(prefabName);
            }
            return _towerPrefab;
        }
    }

    /// <summary>
    /// Recomputed on every read, passing name as the term in the Card category.
    /// </summary>
    public string               localizedName
    {
        get
        {
            return LocalizeUtils.Localize(TermCategory.Card, name);
        }
    }

    public string               localizedDescription
    {
        get
        {
            return LocalizeUtils.Localize(TermCategory.Card, description);
        }
    }

    /// <summary>
    /// Reads columns strictly by position, so inserting a column shifts every later field. Any
    /// exception, such as a row with fewer than seventeen entries, returns false without logging,
    /// and properties set before it keep their values.
    /// </summary>
    public override bool FeedData(string[] data)
    {
        try
        {
            int index           = 0;
            id                  = DataUtils.GetInt(data[index++]);
            name                = data[index++];
            description         = data[index++];
            iconName            = data[index++];
            prefabName          = Constants.WEAPON_PREFAB_LOCATION + data[index++];
            group               = EnumUtils.Parse<Group>(data[index++]);
            rank                = DataUtils.GetInt(data[index++]);
            evolveToId          = DataUtils.GetInt(data[index++]);
            placement           = EnumUtils.Parse<PlacementType>(data[index++]);
            buildGoldsBase      = DataUtils.GetInt(data[index++]);
            buildGoldsIncrement = DataUtils.GetFloat(data[index++]);
            buildGoldsDecrement = DataUtils.GetFloat(data[index++]);
            damage              = DataUtils.GetInt(data[index++]);
            range               = DataUtils.GetFloat(data[index++]);
            hp                  = DataUtils.GetInt(data[index++]);
            allowedInGoldRush   = DataUtils.GetInt(data[index++]) > 0;
            // Needs rank from the column above; rarity is never read from the row itself.
            rarity              = GetRarityByRank(rank);

            // Sum of the two columns above: an increment of 1.5 and a decrement of 0.5 give 2.
            buildCostDelta      = buildGoldsIncrement + buildGoldsDecrement;

            // The seventeenth column, read as an int greater than zero, decides whether this call
            // reports success; every property is already set when it returns false.
            return DataUtils.GetInt(data[index++]) > 0;
        }
        catch 
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the rank of the last card reached in the evolution chain, not the largest rank seen.
    /// The counter runs from 4 down to 0, so at most five lookups happen, which also bounds a chain
    /// that links back to itself. Example: a rank 1 card with evolveToId 9, where card 9 has rank 2
    /// and evolveToId 0, makes one lookup and returns 2. A missing card stops the walk and keeps
    /// the previous rank.
    /// </summary>
    public int GetMaxRank()
    {
        int maxRank = rank;
        if (evolveToId > 0)
        {
            CardData evolveToData = null;
            for (int nextCardId = evolveToId, tempEvolveCount = 4; nextCardId > 0 && tempEvolveCount >= 0; tempEvolveCount--)
            {
                evolveToData = CardDatabase.GetData(nextCardId);
                if (evolveToData == null)
                {
                    break;
                }
                nextCardId = evolveToData.evolveToId;
                maxRank = evolveToData.rank;
            }
        }

        return maxRank;
    }

    /// <summary>
    /// rarity and buildCostDelta are left out of this text.
    /// </summary>
    public override string ToString ()
    {
        return string.Format ("[CardData: id={0}, name={1}, description={2}, group={3}, iconName={4}, prefabName={5}, rank={6}, evolveToId={7}, placement={8}, buildGoldsBase={9}, buildGoldsIncrement={10}, buildGoldsDecrement={11}, damage={12}, range={13}, hp={14}, allowedInGoldRush={15}]", id, name, description, group, iconName, prefabName, rank, evolveToId, placement, buildGoldsBase, buildGoldsIncrement, buildGoldsDecrement, damage, range, hp, allowedInGoldRush);
    }

    /// <summary>
    /// Checks the legendary, epic and rare rank lists in that order and falls back to Common for
    /// anything else, so rank 5 gives Epic while 0 or 8 give Common.
    /// </summary>
    public static Rarity GetRarityByRank(int rank)
    {
        if (Constants.LEGENDARY_CARD_RANK_LIST.Contains(rank))
        {
            return Rarity.Legendary;
        }
        else if (Constants.EPIC_CARD_RANK_LIST.Contains(rank))
        {
            return Rarity.Epic;
        }
        else if (Constants.RARE_CARD_RANK_LIST.Contains(rank))
        {
            return Rarity.Rare;
        }

        return Rarity.Common;
    }
}
