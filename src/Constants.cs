/*
 * Holds game-wide tuning values as compile-time consts and as static readonly collections, grouped
 * under comment headings. CardData reads WEAPON_PREFAB_LOCATION to prefix prefab paths and the
 * legendary, epic and rare rank lists to derive rarity. Const values are copied into the code that
 * uses them, while the readonly fields are built once when Constants is first initialized.
 * Readonly only stops the fields from being reassigned: the lists, arrays and dictionaries can
 * still be changed at runtime, and every reader sees such a change.
 */
using CalriRio;
using System.Collections.Generic;

public class Constants
{
    /// <summary>
    /// Ends in a slash so that a bare asset name can be appended, in the same way
    /// WEAPON_PREFAB_LOCATION is joined in CardData.FeedData.
    /// </summary>
    public const string BULLET_PREFAB_LOCATION = "Prefabs/BulletPrefabs/";
    /// <summary>
    /// CardData.FeedData prepends this to the prefab column, and CardData.towerPrefab passes the
    /// joined path to Resources.Load, so a column value of Cannon resolves to Weapons/Cannon under
    /// a Resources folder.
    /// </summary>
    public const string WEAPON_PREFAB_LOCATION = "Weapons/";
    public const string PERMISSION_WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";

    /// <summary>
    /// Two entries. CardDatabase.GetSelectedCards does not read this array and seeds an empty
    /// selection with 1 and 5, so changing these values leaves that default as is.
    /// </summary>
    static public readonly int[] STARTING_CARDS = new int[] { 1, 17 };
    /// <summary>
    /// Six entries, all equal to 5; EVOLUTION_COST below also has six entries.
    /// </summary>
    static public readonly int[] EXP_REQUIREMENTS = new int[] { 5, 5, 5, 5, 5, 5 };
    /// <summary>
    /// Six costs in list order: three coin amounts rising 10, 100, 500, then three gem amounts
    /// rising 10, 25, 50. Indexing past position 5 throws ArgumentOutOfRangeException.
    /// </summary>
    static public readonly List<CurrencyItem> EVOLUTION_COST = new List<CurrencyItem>() { new CurrencyItem(ItemType.Coin, 10),
                                                                                          new CurrencyItem(ItemType.Coin, 100),
                                                                                          new CurrencyItem(ItemType.Coin, 500),
                                                                                          new CurrencyItem(ItemType.Gem, 10),
                                                                                          new CurrencyItem(ItemType.Gem, 25),
                                                                                          new CurrencyItem(ItemType.Gem, 50)
                                                                                        };

    //Level Related
    public const int DEFAULT_COINS = 0;
    /// <summary>
    /// Both starting balances, coins above and gems here, are 0.
    /// </summary>
    public const int DEFAULT_GEMS = 0;
    /// <summary>
    /// Eleven thresholds starting at 0; from the second entry on, each value doubles the previous
    /// one (10, 20, 40 up to 5120), so a twelfth entry in the same pattern would be 10240.
    /// </summary>
    static public readonly int[] LEVEL_EXP_REQUIREMENT = new int[] { 0, 10, 20, 40, 80, 160, 320, 640, 1280, 2560, 5120};
    /// <summary>
    /// Two gem costs in list order, 100 then 200.
    /// </summary>
    static public readonly List<CurrencyItem> DECK_SLOT_COST = new List<CurrencyItem>() { new CurrencyItem(ItemType.Gem, 100),
                                                                                          new CurrencyItem(ItemType.Gem, 200)
                                                                                        };

    //Card Machine
    static public readonly List<int> CARD_MACHINE_CARD_RANK_LIST = new List<int> { 1, 2, 3 };
    /// <summary>
    /// The card machine rank list above holds ranks 1 to 3; under CardData.GetRarityByRank, ranks 1
    /// and 2 are Common and rank 3 is Rare.
    /// </summary>
    public const float CARD_MACHINE_RARE_CHANCE = 0.05f;

    /// <summary>
    /// Three inner lists of four, four and five values. Each inner list is its own List instance,
    /// so an edit to one never shows in another.
    /// </summary>
    static public readonly List<List<int>> CARD_MACHINE_SPECIAL_LIST = new List<List<int>>() {
                                                                                               new List<int> { 3, 38, 42, 45 },
                                                                                               new List<int> { 7, 31, 90, 93 },
                                                                                               new List<int> { 18, 21, 62, 65, 69 }
                                                                                             };
    /// <summary>
    /// Equal to ADVANCE_CARD_MACHINE_SPECIAL_CHANCE below, but a separate const, so changing one
    /// leaves the other at 0.2.
    /// </summary>
    public const float CARD_MACHINE_SPECIAL_CHANCE = 0.2f;

    //Advance Card Machine
    static public readonly List<int> ADVANCE_CARD_MACHINE_CARD_RANK_LIST = new List<int> { 3, 4 };
    /// <summary>
    /// The advance machine rank list above holds ranks 3 and 4, both Rare under GetRarityByRank.
    /// The legendary and epic settings pair a base count with a chance value: 20 with 0.05, and 5
    /// with 0.8.
    /// </summary>
    public const int ADVANCE_CARD_MACHINE_LEGENDARY_BASE_ATTEMP = 20;
    public const float ADVANCE_CARD_MACHINE_LEGENDARY_CHANCE = 0.05f;
    public const int ADVANCE_CARD_MACHINE_EPIC_BASE_ATTEMPT = 5;
    public const float ADVANCE_CARD_MACHINE_EPIC_CHANCE = 0.8f;
    /// <summary>
    /// Rank 6 is Epic under GetRarityByRank, as is rank 5.
    /// </summary>
    public const float ADVANCE_CARD_MACHINE_RANK_6_CHANCE = 0.15f;

    //Rewarded Video Card Machine
    public const int REWARDED_VIDEO_CARD_MACHINE_EPIC_BASE_ATTEMPT = 20;
    /// <summary>
    /// Pairs a base count of 20 with 0.05, the same pair of values as the advance machine's
    /// legendary settings.
    /// </summary>
    public const float REWARDED_VIDEO_CARD_MACHINE_EPIC_CHANCE = 0.05f;
    public const float ADVANCE_CARD_MACHINE_SPECIAL_CHANCE = 0.2f;

    //Inventory
    public const int CONSUMABLE_LIGHTNING_BASE_DAMAGE = 5000;
    /// <summary>
    /// The meteor value is 60 times the lightning value. An int product of 300000 overflows past a
    /// multiplier of 7158, since 300000 × 7159 exceeds int.MaxValue and wraps in unchecked code.
    /// </summary>
    public const int CONSUMABLE_METEOR_BASE_DAMAGE = 300000;
    /// <summary>
    /// A float, so expressions mixing it with ints are evaluated in float.
    /// </summary>
    public const float REPAIR_ALL_BASE_AMOUNT = 0.25f;
    public const int UNLOCK_CONSUMABLE_AT = 10;
    public const int MAX_EQUIPPED_GADGETS = 2;

    //Gadget
    static public readonly List<int> GADGET_UPGRADE_RESOURCE_COST_MULTIPLIER = new List<int>() { 1, 2, 5, 10, 15, 20, 30, 60, 100, 200 };
    /// <summary>
    /// Ten multipliers identical to GADGET_UPGRADE_RESOURCE_COST_MULTIPLIER above, but held in a
    /// separate List, so a runtime change to one leaves the other as is. The last entry, 200, is
    /// 200 times the first.
    /// </summary>
    static public readonly List<int> GADGET_UPGRADE_COIN_COST_MULTIPLIER = new List<int>() { 1, 2, 5, 10, 15, 20, 30, 60, 100, 200 };

    //Rewards
    public const int ENERGY_REGULAR_REWARD_AMOUNT = 5;
    /// <summary>
    /// COIN_ICON and GEM_ICON under Common hold the same strings, coin and diamond, as separate
    /// consts, so renaming an asset means updating both pairs.
    /// </summary>
    public const string COIN_TEXTURE_NAME = "coin";
    public const string DIAMOND_TEXTURE_NAME = "diamond";

    public const int REWARD_BASE_COIN_AMOUNT = 2;
    public const int REWARD_EXTRA_COIN_AMOUNT = 1;
    /// <summary>
    /// A float constant makes any division by it floating point: 50 / 20f gives 2.5, whereas 50 /
    /// 20 in int arithmetic gives 2.
    /// </summary>
    public const float REWARD_EXTRA_COIN_CONSTANT = 20f;

    public const int BONUS_REWARD_BASE_COIN_AMOUNT = 1;
    public const int BONUS_REWARD_EXTRA_COIN_AMOUNT = 1;
    /// <summary>
    /// The bonus settings mirror the reward trio above, with a base of 1 and a constant of 10f
    /// instead of 2 and 20f.
    /// </summary>
    public const float BONUS_REWARD_EXTRA_COIN_CONSTANT = 10f;

    /// <summary>
    /// Same value, 11, as STARTING_LOCKED_MAP and INTERSTIAL_START_MAP_ID, but each is its own
    /// const, so changing one does not move the others.
    /// </summary>
    public const int BONUS_CONSUMABLE_REWARD_MAP_START = 11;
    public const float BONUS_REWARD_METEOR_CHANCE = 0.1f;
    public const float BONUS_REWARD_LIGHTNING_CHANCE = 0.3f;
    public const int BONUS_REWARD_BASE_CONSUMABLE_AMOUNT = 1;
    public const int BONUS_REWARD_EXTRA_CONSUMABLE_AMOUNT = 1;
    /// <summary>
    /// At 75f this constant is larger than the 20f and 10f coin constants above, so an int divided
    /// by it yields a smaller float: 150 / 75f is 2.
    /// </summary>
    public const float BONUS_REWARD_EXTRA_CONSUMABLE_CONSTANT = 75f;

    public const int BONUS_REWARD_BASE_GEM_AMOUNT = 1;

    /// <summary>
    /// One below the 11 of BONUS_CONSUMABLE_REWARD_MAP_START, and equal to
    /// UNLOCK_GADGET_AVAILABLE_MAP_ID.
    /// </summary>
    public const int MADNESS_RARE_RESOURCE_REWARD_MAP_START = 10;
    public const int MADNESS_RARE_RESOURCE_REWARD_BASE_AMOUNT = 1;

    //DEAL WITH WINE
    static public readonly CurrencyItem PRIZE_CARD_DEAL_COST = new CurrencyItem(ItemType.Gem, 20);
    static public readonly List<int> REGULAR_DEAL_CARD_RANK_LIST = new List<int> { 1 };
    static public readonly List<int> VIDEO_REWARD_DEAL_CARD_RANK_LIST = new List<int> { 3 };
    /// <summary>
    /// Regular deals use rank 1, which is Common, while the video and gem lists use ranks 3 and 4,
    /// which are both Rare under GetRarityByRank.
    /// </summary>
    static public readonly List<int> GEM_DEAL_CARD_RANK_LIST = new List<int> { 3, 4 };
    public const float MADNESS_LEGENDARY_CARD_CHANCE = 0.01f;
    public const float MADNESS_EPIC_CARD_CHANCE = 0.1f;
    /// <summary>
    /// The three madness card chances rise from legendary 0.01 through epic 0.1 to rare 0.3.
    /// </summary>
    public const float MADNESS_RARE_CARD_CHANCE = 0.3f;
    /// <summary>
    /// GetRarityByRank checks this list first, then EPIC, then RARE. A rank placed in two lists
    /// takes the rarity of the earlier check.
    /// </summary>
    static public readonly List<int> LEGENDARY_CARD_RANK_LIST = new List<int> { 7 };
    static public readonly List<int> EPIC_CARD_RANK_LIST = new List<int> { 5, 6 };
    static public readonly List<int> RARE_CARD_RANK_LIST = new List<int> { 3, 4 };
    /// <summary>
    /// GetRarityByRank does not consult this list: ranks 1 and 2, and any rank outside 3 to 7 such
    /// as 0 or 8, come out Common through its fallback, so editing this list does not change
    /// rarities.
    /// </summary>
    static public readonly List<int> COMMON_CARD_RANK_LIST = new List<int> { 1, 2 };

    /// <summary>
    /// The outer key is DealType and the inner key is ConsumableType; all three deal types define
    /// Repair, Lightning and Meteor. The indexer throws KeyNotFoundException for a pair not listed,
    /// while TryGetValue returns false. Values grow from Regular 1, 1, 1 to Gem 6, 4, 3 to
    /// VideoReward 65, 45, 30.
    /// </summary>
    static public readonly Dictionary<DealType, Dictionary<ConsumableType, int>> MADNESS_CONSUMABLE_REWARD_DEAL_BASE_AMOUNT =
        new Dictionary<DealType, Dictionary<ConsumableType, int>>(){ { DealType.Regular, new Dictionary<ConsumableType, int>() { { ConsumableType.Repair, 1 },
                                                                                                                                      { ConsumableType.Lightning, 1 },
                                                                                                                                      { ConsumableType.Meteor, 1 },
                                                                                                                                    }
                                                                           },
                                                                        { DealType.Gem, new Dictionary<ConsumableType, int>() { { ConsumableType.Repair, 6 },
                                                                                                                                { ConsumableType.Lightning, 4 },
                                                                                                                                { ConsumableType.Meteor, 3 },
                                                                                                                              }
                                                                        },
                                                                        { DealType.VideoReward, new Dictionary<ConsumableType, int>() { { ConsumableType.Repair, 65 },
                                                                                                                                 { ConsumableType.Lightning, 45 },
                                                                                                                                 { ConsumableType.Meteor, 30 },
                                                                                                                               }
                                                                        }
                                                                     };

    /// <summary>
    /// Same shape as the base table, and every deal type has the same extras (Repair 3, Lightning
    /// 2, Meteor 1). Each deal type has its own inner dictionary, so a change to one deal type
    /// touches only that one.
    /// </summary>
    static public readonly Dictionary<DealType, Dictionary<ConsumableType, int>> MADNESS_CONSUMABLE_REWARD_DEAL_EXTRA_AMOUNT =
        new Dictionary<DealType, Dictionary<ConsumableType, int>>(){ { DealType.Regular, new Dictionary<ConsumableType, int>() { { ConsumableType.Repair, 3 },
                                                                                                                                   { ConsumableType.Lightning, 2 },
                                                                                                                                   { ConsumableType.Meteor, 1 },
                                                                                                                                 }
                                                                        },
                                                                     { DealType.Gem, new Dictionary<ConsumableType, int>() { { ConsumableType.Repair, 3 },
                                                                                                                             { ConsumableType.Lightning, 2 },
                                                                                                                             { ConsumableType.Meteor, 1 },
                                                                                                                           }
                                                                     },
                                                                     { DealType.VideoReward, new Dictionary<ConsumableType, int>() { { ConsumableType.Repair, 3 },
                                                                                                                              { ConsumableType.Lightning, 2 },
                                                                                                                              { ConsumableType.Meteor, 1 },
                                                                                                                            }
                                                                     }
                                                                   };

    /// <summary>
    /// Equal to MADNESS_RESOURCE_REWARD_DEAL_CONSTANT, but a separate const.
    /// </summary>
    public const float MADNESS_CONSUMABLE_REWARD_DEAL_CONSTANT = 30f;
    /// <summary>
    /// Consumable deals cost 100 gems, against 20 for the card deal above and 5 for the resource
    /// deal below.
    /// </summary>
    static public readonly CurrencyItem PRIZE_CONSUMABLE_DEAL_COST = new CurrencyItem(ItemType.Gem, 100);

    /// <summary>
    /// Within each deal type, Wood, Stone and Metal get the same base amount: 5 for Regular, 20 for
    /// Gem and 40 for VideoReward.
    /// </summary>
    static public readonly Dictionary<DealType, Dictionary<ResourceType, int>> MADNESS_RESOURCE_REWARD_DEAL_BASE_AMOUNT =
        new Dictionary<DealType, Dictionary<ResourceType, int>>() {
                                                                     { DealType.Regular, new Dictionary<ResourceType, int>() { { ResourceType.Wood, 5 },
                                                                                                                               { ResourceType.Stone, 5 },
                                                                                                                               { ResourceType.Metal, 5 },
                                                                                                                             }
                                                                     },
                                                                     { DealType.Gem, new Dictionary<ResourceType, int>() { { ResourceType.Wood, 20 },
                                                                                                                           { ResourceType.Stone, 20 },
                                                                                                                           { ResourceType.Metal, 20 },
                                                                                                                         }
                                                                     },
                                                                     { DealType.VideoReward, new Dictionary<ResourceType, int>() { { ResourceType.Wood, 40 },
                                                                                                                            { ResourceType.Stone, 40 },
                                                                                                                            { ResourceType.Metal, 40 },
                                                                                                                          }
                                                                     }
                                                                   };

    /// <summary>
    /// Each extra is one fifth of the base for its deal type: 5 / 5 = 1, 20 / 5 = 4 and 40 / 5 = 8.
    /// </summary>
    static public readonly Dictionary<DealType, Dictionary<ResourceType, int>> MADNESS_RESOURCE_REWARD_DEAL_EXTRA_AMOUNT =
        new Dictionary<DealType, Dictionary<ResourceType, int>>() {
                                                                     { DealType.Regular, new Dictionary<ResourceType, int>() { { ResourceType.Wood, 1 },
                                                                                                                               { ResourceType.Stone, 1 },
                                                                                                                               { ResourceType.Metal, 1 },
                                                                                                                             }
                                                                     },
                                                                     { DealType.Gem, new Dictionary<ResourceType, int>() { { ResourceType.Wood, 4 },
                                                                                                                           { ResourceType.Stone, 4 },
                                                                                                                           { ResourceType.Metal, 4 },
                                                                                                                         }
                                                                     },
                                                                     { DealType.VideoReward, new Dictionary<ResourceType, int>() { { ResourceType.Wood, 8 },
                                                                                                                            { ResourceType.Stone, 8 },
                                                                                                                            { ResourceType.Metal, 8 },
                                                                                                                          }
                                                                     }
                                                                   };

    public const float MADNESS_RESOURCE_REWARD_DEAL_CONSTANT = 30f;
    static public readonly CurrencyItem PRIZE_RESOURCE_DEAL_COST = new CurrencyItem(ItemType.Gem, 5);

    //Mission Bonus
    public const int MISSION_BONUS_REWARD_AMOUNT_STARTING_WAVE = 30;
    public const int MISSION_BONUS_REWARD_AMOUNT_MULTIPLIER = 5;
    /// <summary>
    /// A float, so dividing an int by it gives a fractional result: 25 / 10f is 2.5.
    /// </summary>
    public const float MISSION_BONUS_REWARD_AMOUNT_CONSTANT = 10f;

    //HomeTown
    public const int MIN_HOME_TOWN_UNLOCK_STAR_COUNT = 1;
    public const int UNLOCKING_MAP_COUNT = 5;
    public const int STARTING_LOCKED_MAP = 11;
    /// <summary>
    /// 1200 seconds is 20 minutes; TimeSpan.FromSeconds(1200) gives 00:20:00.
    /// </summary>
    public const int MAP_UNLOCK_TIME_SECONDS = 1200;
    public const int MAP_UNLOCK_GEMS = 1;

    // INTERSTIAL
    public const int INTERSTIAL_START_MAP_ID = 11;

    // AR
    public const int UNLOCK_AR_MODE_AT_MAP = 5;
    public const int REGULAR_AR_RESOURCE_REWARD_AMOUNT = 10;
    /// <summary>
    /// The bonus AR resource amount, 15, is 1.5 times the regular amount of 10.
    /// </summary>
    public const int BONUS_AR_RESOURCE_REWARD_AMOUNT = 15;
    public const int MADNESS_AR_COIN_REWARD_AMOUNT = 500;
    public const float MADNESS_AR_GEM_REWARD_CHANCE = 0.1f;
    public const int MADNESS_AR_GEM_REWARD_AMOUNT = 4;
    public const float MADNESS_AR_CONSUMABLE_REWARD_CHANCE = 0.1f;
    public const int MADNESS_AR_CONSUMABLE_REWARD_AMOUNT = 1;
    /// <summary>
    /// The AR gem, consumable and resource chances are all 0.1, each held in its own const.
    /// </summary>
    public const float MADNESS_AR_RESOURCES_REWARD_CHANCE = 0.1f;
    public const int MADNESS_AR_RESOURCE_REWARD_AMOUNT = 30;
    /// <summary>
    /// Same value as CARD_MACHINE_RARE_CHANCE, 0.05, but a separate const.
    /// </summary>
    public const float MADNESS_AR_RARE_CARD_CHANCE = 0.05f;

    //Mission
    public const int MAX_MISSION_COUNT = 2;
    /// <summary>
    /// The d suffix makes the product a double; it is evaluated at compile time as 21600 seconds,
    /// which is six hours.
    /// </summary>
    public const double SECONDS_FOR_NEXT_MISSION = 6 * 3600d;

    //Common
    public const int HOUSE_BASE_HP = 100;
    public const string GEM_ICON = "diamond";
    public const string COIN_ICON = "coin";
    public const string ENERGY_ICON = "Coffee";

    //Helper    
    public const int IN_GAME_HELPER_FREE_BASE_AMOUNT = 3;
    public const int IN_GAME_HELPER_BASE_AMOUNT = 5;
    public const float IN_GAME_HELPER_CONSTANT = 50f;
    /// <summary>
    /// An int cost, while IN_GAME_HELPER_CONSTANT above is a float, so expressions combining the
    /// two are evaluated in float.
    /// </summary>
    public const int GEM_IN_GAME_HELPER_COST = 2;

    public const int UNLOCK_SIDE_BAR_ON_MAP_ID = 5;
	public const int UNLOCK_GADGET_AVAILABLE_MAP_ID = 10;
    public const int UNLOCK_DUNGEON_AVAILABLE_MAP_ID = 15;
	/// <summary>
	/// The map id thresholds rise 5, 10, 15, 40. UNLOCK_AR_MODE_AT_MAP and
	/// UNLOCK_SIDE_BAR_ON_MAP_ID are both 5 but are separate consts.
	/// </summary>
	public const int UNLOCK_GOLD_RUSH_AVAILABLE_MAP_ID = 40;

    //SFX
    public const string BOO_SFX = "AUDIENCE_Bhoos_01_stereo";
    public const string FIREWORKS_EXPLODE = "EXPLOSION_Medium_Debris_stereo";
    public const string CARD_DRAWING_SFX = "CHARGE_Complex_Wet_12_Semi_Up_2000ms_stereo";
    public const string CARD_DRAW_SFX = "FLYBY_Missile";
    /// <summary>
    /// Clip names are plain strings, so a renamed clip must be mirrored here; a mismatch is not
    /// caught at compile time.
    /// </summary>
    public const string CARD_REVEAL_SFX = "SFX_Bell";
}
