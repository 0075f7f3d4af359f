/*
 * Drives the game's economy through its static managers and UI panels in the simulated engine,
 * with asserts on coins, gems, energy and owned items. Launch plays a fresh save into its first
 * battle, WinBattle passes that battle and returns the ending panel, and CollectAndLeave opens its
 * chests and returns to the main menu, so they are called in that order. The consumable and gadget
 * Buy overloads grant exactly the price before buying, which is why several counts are expected to
 * fall back to zero. Most tests end by checking that the log holds no exceptions.
 */
using System;
using System.Linq;
using CalriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// The economy around battles: energy, the energy shop, consumables, gadgets, the daily login,
    /// gifts, the ending's rewards and the revive.
    /// </summary>
    public class RewardTests
    {
        /// <summary>Game.Launch, then on until the first battle (a fresh save's) has started.</summary>
        static void Launch()
        {
            Game.Launch();
            // The assert fails the test if no battle has started within the run limit, so a
            // stalled load fails here and not at a later assert.
            Assert.True(Engine.RunUntil(() => GameManager.isInGame, 600));
            Engine.RunSeconds(1f);
        }

        /// <summary>Wins the running battle with three stars and waits for the ending screen.</summary>
        static UIEnding WinBattle()
        {
            UI<UIInGame>().OnPassGameClick();
            UIEnding ending = UI<UIEnding>();
            // Waiting for three reward slots, and not only for the panel, lets callers index
            // chests 0 to 2 at once.
            Assert.True(Engine.RunUntil(() => ending.isShown && ending.GetComponentsInChildren<UIRewardSlot>().Length == 3, 300));
            return ending;
        }

        /// <summary>Opens the chests and leaves the ending for the main menu.</summary>
        static void CollectAndLeave(UIEnding ending)
        {
            // OpenChests comes from the static import of Game.
            OpenChests(ending);
            Engine.RunSeconds(1f);
            ending.OnBackClick();
            // The back click only starts the switch; the state reaches MainMenu frames later,
            // hence the wait.
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.MainMenu, 300));
        }

        [Fact]
        public void AGameStartTakesOneEnergyAndWithoutEnergyNoBattleStarts()
        {
            Launch();
            // The fresh launch already spent one energy on the first battle, so the count is
            // maxEnergy minus one.
            Assert.Equal(EnergyManager.maxEnergy - 1, EnergyManager.energyCount);

            CollectAndLeave(WinBattle());

            // Each call spends one energy and the loop stops at the first call that returns false,
            // leaving the count at zero for the assert below.
            while (EnergyManager.ConsumeEnergy())
            {
            }
            bool shopAsked = false;
            // Keeps the last flag the event sends; it stays false if the event is never raised.
            UnityEngine.Events.UnityAction<bool> onShop = doShow => shopAsked = doShow;
            // The event is static, so the handler is removed again after the start attempt and
            // does not outlive the test.
            EnergyManager.shopUIToggledEvent += onShop;
            // Starting takes two clicks, the start buttons and then the prepare screen; with no
            // energy the second one is refused.
            UI<UIStartButtons>().OnStartGameClick();
            UI<UIPrepareGame>().OnStartGameClick();
            Engine.RunSeconds(3f);
            EnergyManager.shopUIToggledEvent -= onShop;

            Assert.True(shopAsked);
            Assert.False(GameManager.isInGame);
            Assert.NotEqual(State.Game, StateManager.currentState);
            Assert.Equal(0, EnergyManager.energyCount);
            NoExceptions();
        }

        [Fact]
        public void EnergyComesBackOneEveryFiveMinutesUpToTheMaximum()
        {
            Game.Fresh();
            PlayerPrefs.SetInt("Energy", 0);
            DateTimeUtils.SetPlayerPrefs("EnergyLastRefillDateTime", DateTimeUtils.Now().AddSeconds(-(2 * EnergyManager.REFILL_SECONDS + 10)));
            // The elapsed time is two whole refill periods plus 10 s, less than a third, so
            // reading energyCount adds exactly 2 to the stored 0; the getter reflects the prefs
            // written just above with no frame run in between.
            Assert.Equal(2, EnergyManager.energyCount);

            DateTimeUtils.SetPlayerPrefs("EnergyLastRefillDateTime", DateTimeUtils.Now().AddHours(-10));
            // However many periods ten hours holds, the count stops at maxEnergy.
            Assert.Equal(EnergyManager.maxEnergy, EnergyManager.energyCount);
        }

        /// <summary>Buys one of the consumable with what it costs, as its quick shop does.</summary>
        static ConsumableItem Buy(ConsumableType type)
        {
            // The shop entry is matched by the enum's text; First throws if no entry has that
            // name.
            ShopData shop = ShopDatabase.GetDatasByItemType(ItemType.Consumable).First(d => d.name == type.ToString());
            // Granting exactly the cost leaves the currency at zero after the purchase, which the
            // repair check relies on for gems.
            CurrencyManager.AddCurrency(shop.cost);
            ShopManager.TryPurchase(new ShopItem(shop), null);
            return ConsumableManager.GetConsumableItem(type);
        }

        static Enemy[] LiveEnemies()
        {
            // Enemies still in the scene with hp at 0 or below are left out.
            return UnityEngine.Object.FindObjectsOfType<Enemy>().Where(e => e.hp > 0).ToArray();
        }

        [Fact]
        public void AConsumableBoughtIsUsedInBattleAndAnEmptyOneOffersTheShop()
        {
            Launch();
            ConsumableItem repair = Buy(ConsumableType.Repair);
            Assert.Equal(1, repair.amount);
            // A fresh save holds no gems, so zero here shows the repair's full price was taken.
            Assert.Equal(0, CurrencyManager.gemCount);

            int used = 0;
            UnityEngine.Events.UnityAction<BaseItem> onUsed = item => used++;
            ConsumableManager.consumableUsedEvent += onUsed;
            // The house is hurt first so the repair has room to heal, and its hp is noted just
            // after for the bounds below.
            House.DealInstanceDamage(60);
            int hp = House.instanceHp;
            // Inactive slots are included (true) and matched by object name.
            UIConsumableSlot slot = UI<UIConsumables>().GetComponentsInChildren<UIConsumableSlot>(true).First(s => s.name == "Repair");
            slot.SendMessage("OnClick");
            Engine.RunFrames(2);
            Assert.Equal(0, repair.amount);
            Assert.Equal(1, used);
            // The repair heals the house by a quarter of its hit points at once, and only once: the
            // towers' round that follows leaves the house alone.
            Assert.True(House.instanceHp >= hp + House.instanceMaxHp / 4);
            Assert.True(House.instanceHp < hp + House.instanceMaxHp / 2);

            // Lightning and meteor, aimed by a tap on an enemy, kill it.
            foreach (ConsumableType spell in new[] { ConsumableType.Lightning, ConsumableType.Meteor })
            {
                Buy(spell);
                // A spell needs a live target, so the loop waits for a spawned enemy.
                Assert.True(Engine.RunUntil(() => LiveEnemies().Length > 0, 900));
                Enemy target = LiveEnemies()[0];
                int kills = EnemyCounter.killCount;
                UI<UIConsumables>().GetComponentsInChildren<UIConsumableSlot>(true).First(s => s.name == spell.ToString()).SendMessage("OnClick");
                Engine.RunFrames(2);
                // The target's screen point is divided by the resolution ratio to get mouse
                // coordinates; the tutorial tests' Tap makes the same conversion.
                Input.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position) / SettingManager.getResolutionRatio);
                // The tap catcher's click releases the armed spell at the mouse point.
                UnityEngine.Object.FindObjectOfType<UIClickDetection>().SendMessage("OnClick");
                Engine.RunFrames(3);
                Assert.True(target.hp <= 0, spell.ToString());
                Assert.True(EnemyCounter.killCount > kills);
            }
            // One repair and two spells make three uses.
            Assert.Equal(3, used);

            // The repair slot is empty now: the click raises no use event and opens a message
            // panel instead.
            slot.SendMessage("OnClick");
            Engine.RunFrames(2);
            ConsumableManager.consumableUsedEvent -= onUsed;
            Assert.Equal(3, used);
            Assert.True(UIBase.IsUIShown<UIMessage>());
            NoExceptions();
        }

        [Fact]
        public void AVictoryGivesAChestPerStarAndOpeningThemAddsTheRewards()
        {
            Launch();
            UIEnding ending = WinBattle();
            // The chests are taken in child order, and each click below opens the one reward it
            // holds.
            UIRewardSlot[] chests = ending.GetComponentsInChildren<UIRewardSlot>();
            // OK waits until every earned chest is opened.
            GameObject ok = ending.transform.Find("_okButtonGO").gameObject;
            Assert.False(ok.activeSelf);

            // A first victory on map 1: two coins, a gem, and a card deal picked from the madness chest.
            chests[0].OnClick();
            // A fresh save starts with no coins, so the count equals the base coin reward.
            Assert.Equal(Constants.REWARD_BASE_COIN_AMOUNT, CurrencyManager.coinCount);
            chests[1].OnClick();
            Assert.Equal(Constants.BONUS_REWARD_BASE_GEM_AMOUNT, CurrencyManager.gemCount);
            chests[2].OnClick();
            UIRewardDeals deals = UI<UIRewardDeals>();
            Assert.True(Engine.RunUntil(() => deals.isShown, 30));
            // The test takes the first deal slot; choosing it closes the deals panel and adds one
            // card.
            UIRewardDealSlot freeDeal = deals.GetComponentsInChildren<UIRewardDealSlot>()[0];
            int cardCount = CardManager.totalCards;
            freeDeal.OnClick();
            Assert.False(deals.isShown);
            Assert.Equal(cardCount + 1, CardManager.totalCards);
            Assert.True(ok.activeSelf);

            Engine.RunSeconds(1f);
            ending.OnBackClick();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.MainMenu, 300));
            // Leaving the ending adds no further coins.
            Assert.Equal(Constants.REWARD_BASE_COIN_AMOUNT, CurrencyManager.coinCount);
            NoExceptions();
        }

        [Fact]
        public void AReviveIsRefusedWhenShortOfGemsAndTakesThemOtherwise()
        {
            Launch();
            // The house falls once the enemies have reached it.
            Assert.True(Engine.RunUntil(() => House.instanceHp < House.instanceMaxHp, 3000));
            House.DealInstanceDamage(House.instanceHp);
            UIRevive revive = UI<UIRevive>();
            Assert.True(Engine.RunUntil(() => revive.isShown, 300));
            // The cost is read before any click so the asserts can check it is unchanged when
            // refused and higher after a paid revive.
            int cost = ReviveManager.reviveGemCost.amount;

            revive.OnGemReviveClick();
            Assert.True(revive.isShown);
            Assert.True(UIBase.IsUIShown<UIMessage>());
            Assert.Equal(cost, ReviveManager.reviveGemCost.amount);

            // Granting exactly the cost makes the paid revive end with zero gems.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, cost));
            revive.OnGemReviveClick();
            Assert.False(revive.isShown);
            Assert.Equal(0, CurrencyManager.gemCount);
            Assert.True(ReviveManager.reviveGemCost.amount > cost);
            Assert.True(GameManager.isInGame);
            // The revived house's meteor storm kills the enemies round it.
            Engine.RunFrames(3);
            Assert.Empty(LiveEnemies());
            Assert.True(EnemyCounter.killCount > 0);
            NoExceptions();
        }

        [Fact]
        public void AGadgetIsBoughtWithResourcesAndRefusedWhenShort()
        {
            Launch();
            // Slots are named GadgetSlot followed by the gadget's display name, space included.
            UIGadgetSlot slot = UI<UIGadgets>().GetComponentsInChildren<UIGadgetSlot>(true).First(s => s.name == "GadgetSlotGold Master");
            slot.OnClick();
            GadgetItem gadget = GadgetManager.selectedGadget;
            Assert.Equal(GadgetType.GoldMaster, gadget.gadgetData.type);
            // The purchase first asks for confirmation in a message whose title and text hold the
            // price.
            UI<UIGadgets>().OnPurchaseSelectedGadget();
            Assert.Equal("Technology", UIMessage.currentMessage.title);
            Assert.Contains(gadget.cost.amountFullString, UIMessage.currentMessage.content);

            // The confirmation's OK, short of resources: nothing is taken.
            UI<UIMessage>().OnConfirmClick();
            // Confirming while short of resources turns the same message into a refusal.
            Assert.StartsWith("Not Enough", UIMessage.currentMessage.content);
            Assert.False(gadget.isOwned);

            // Exactly the required resources and the price are granted, so the later asserts
            // expect zero of each to remain.
            foreach (ResourceItem required in gadget.resourceRequiredList)
            {
                ResourceManager.Add(required.resourceType, required.amount);
            }
            CurrencyManager.AddCurrency(gadget.cost);
            // OK on the refusal, then buy again.
            UI<UIMessage>().OnConfirmClick();
            UI<UIGadgets>().OnPurchaseSelectedGadget();
            UI<UIMessage>().OnConfirmClick();
            Assert.True(gadget.isOwned);
            Assert.All(gadget.resourceRequiredList, required => Assert.Equal(0, ResourceManager.GetResourceAmount(required.resourceType)));
            Assert.Equal(0, CurrencyManager.coinCount);
            // Same checks reference identity: the owned item is the very object that was selected.
            Assert.Same(gadget, GadgetManager.GetOwnedGadgetItemByType(GadgetType.GoldMaster));
            Assert.Equal(1, gadget.level);
            // The achievement counts the gadget just obtained.
            Assert.Contains("[Log] AchievementManager:Report(Gadgets, 1)", Debug.logLines);
            NoExceptions();
        }

        /// <summary>Gives the gadget's price and buys it as the player does: its slot, the upgrade button, OK.</summary>
        static void Buy(string gadget)
        {
            // Same name lookup as above; clicking selects the gadget so the purchase acts on it.
            UI<UIGadgets>().GetComponentsInChildren<UIGadgetSlot>(true).First(s => s.name == "GadgetSlot" + gadget).OnClick();
            GadgetItem item = GadgetManager.selectedGadget;
            foreach (ResourceItem required in item.resourceRequiredList)
            {
                ResourceManager.Add(required.resourceType, required.amount);
            }
            CurrencyManager.AddCurrency(item.cost);
            UI<UIGadgets>().OnPurchaseSelectedGadget();
            UI<UIMessage>().OnConfirmClick();
            Assert.True(item.isOwned, gadget);
        }

        [Fact]
        public void AFenceBoughtStandsAtTheHouseThenAndAtTheNextLaunch()
        {
            Launch();
            // The fence after its prerequisite; the energy boost (no scene object) and the ballista roof after their own.
            foreach (string gadget in new[] { "Trap Master", "Wooden Fence", "Gold Master", "Starting Coin", "Energy Boost", "Ballista Master", "Ballista Roof" })
            {
                Buy(gadget);
            }
            Assert.Equal(House.instanceTF, UnityEngine.Object.FindObjectOfType<Fence>().transform.parent);
            Assert.Equal(EnergyManager.BASE_MAX_ENERGY + 1, EnergyManager.maxEnergy);
            // With no tower built, the roof's ballista shoots the enemies that come near the house.
            Func<Enemy, bool> hurt = e => e.hp < Mathf.RoundToInt(e.enemyData.maxHP * BuffManager.hpBuff);
            Assert.True(Engine.RunUntil(() => LiveEnemies().Any(hurt), 3000));
            Buy("Cannon Master");
            Buy("Cannon Roof");
            Buy("Tesla Window");

            // The next launch builds the owned gadgets again; a new process starts with no energy boost.
            EnergyManager.SetMaxEnergyIncrement(0);
            Engine.Reset();
            // Resetting the engine and loading the Loader scene relaunches on the same save.
            SceneManager.LoadScene("Loader");
            Assert.True(Engine.RunUntil(() => GameManager.isInGame, 600));
            Engine.RunSeconds(1f);
            Assert.Equal(House.instanceTF, UnityEngine.Object.FindObjectOfType<Fence>().transform.parent);
            Assert.Equal(EnergyManager.BASE_MAX_ENERGY + 1, EnergyManager.maxEnergy);
            // The tesla window's beam zaps an enemy near the house.
            AutoBeam tesla = UnityEngine.Object.FindObjectOfType<AutoBeam>();
            // The zapped enemy is found by its position within 0.1 of the beam's end.
            Assert.True(Engine.RunUntil(() => LiveEnemies().Any(e => hurt(e) && Vector3.Distance(e.transform.position, tesla.beamEnd.position) < 0.1f), 3000));
            NoExceptions();
        }

        [Fact]
        public void TheDailyLoginRewardIsClaimedOnceADay()
        {
            Launch();
            // Maps up to 6 are opened before the battle, so the return to the menu shows the daily
            // login panel.
            HometownManager.UnlockMapTo(6);
            CollectAndLeave(WinBattle());
            UIDailyLogins dailyLogins = UI<UIDailyLogins>();
            Assert.True(Engine.RunUntil(() => dailyLogins.isShown, 300));
            int coins = CurrencyManager.coinCount;

            dailyLogins.OnClaimClick();
            Assert.False(dailyLogins.isShown);
            Assert.Equal(coins + DailyLoginManager.rewardItems[0].amount, CurrencyManager.coinCount);
            // The first claim pays the first reward in coins and moves the cycle to day 1.
            Assert.Equal(1, DailyLoginManager.cycleDay);

            // Reopening the panel and claiming again the same day changes neither the coins nor
            // the cycle day.
            DailyLoginManager.ToggleUI();
            dailyLogins.OnClaimClick();
            Assert.Equal(coins + DailyLoginManager.rewardItems[0].amount, CurrencyManager.coinCount);
            Assert.Equal(1, DailyLoginManager.cycleDay);
            NoExceptions();
        }

        [Fact]
        public void TheGiftChestNeedsAVideoAndAGiftIsOpenedOnce()
        {
            Launch();
            HometownManager.UnlockMapTo(5);
            CollectAndLeave(WinBattle());
            // Sixteen seconds of the menu pass with the gift panel still hidden.
            Engine.RunSeconds(16f);
            // No rewarded video in this build: the gift chest is not offered.
            Assert.False(UI<UIGift>().isShown);

            int coins = CurrencyManager.coinCount;
            // The gift is set directly; two opens pay 500 coins once and clear the item to null.
            GiftManager.giftItem = new CurrencyItem(ItemType.Coin, 500);
            GiftManager.OpenGift();
            GiftManager.OpenGift();
            Assert.Equal(coins + 500, CurrencyManager.coinCount);
            Assert.Null(GiftManager.giftItem);
            NoExceptions();
        }
    }
}
