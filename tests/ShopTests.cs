/*
 * Drives the shop flows end to end through the game's static managers. Each test starts a fresh
 * save at the main menu, calls UI handlers directly, advances the engine by frames or seconds, and
 * then checks coins, gems, cards, deck size, energy, pack tier or subscription state. A store
 * purchase fails until the test marks its product complete through the billing test hook. Each
 * paid flow therefore shows a refusal first, then, after 2.1 seconds of game time, a success.
 * Billing statics outlive a test in the same process, so ForgetStore runs before every launch and
 * again in Dispose.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalriRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The shops: currency shop and billing, spending, card machine and card shop, packs, evolving cards.</summary>
    public class ShopTests : System.IDisposable
    {
        /// <summary>
        /// Product id handed to the billing test hook so that the next purchase of it completes;
        /// currency shop row 5 sells it in the first test.
        /// </summary>
        const string HandfulOfGems = "com.dorsalio.3dtd.gems1";
        const string StarterPack = "com.dorsalio.3dtd.starterpack";

        /// <summary>A fresh save whose first map is cleared (the second unlocked), so the game waits at the main menu; the card cache reloaded from it.</summary>
        static void LaunchToMenu()
        {
            // Cleared before launching so that the new scene's billing manager starts with no
            // leftover purchase or guard from the previous test.
            ForgetStore();
            Game.LaunchToMenu(2);
            // Every purchase below depends on billing being available, so a failure here points at
            // setup rather than at a shop.
            Assert.True(BillingManager.isAvailable);
        }

        /// <summary>
        /// The store's statics as a new process has them: no pending purchase to retry, no double-tap
        /// guard, no handlers of billing managers of earlier scenes. Run before and after each test.
        /// </summary>
        static void ForgetStore()
        {
            // Only delegate-typed private statics are nulled, so handlers subscribed by earlier
            // scenes cannot also run when a later purchase completes. Other static fields are left
            // untouched.
            foreach (FieldInfo f in typeof(Prime31.GoogleIABManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (typeof(System.Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            }
            // If one of these private fields were renamed, GetField would return null and SetValue
            // would throw, failing every test at launch instead of leaving stale purchase state
            // behind.
            foreach (string f in new[] { "_purchaseProductId", "_purchaseSucceedAction", "_purchaseFailedAction" })
            {
                typeof(BillingManager).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            // Set to ten seconds before time zero, so that the first tap of a test is not treated
            // as following a recent transaction.
            typeof(BillingManager).GetField("_lastTransactionTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, -10f);
        }

        /// <summary>
        /// xUnit creates an instance per test and disposes it afterwards, so the store statics are
        /// reset even when a test fails part way.
        /// </summary>
        public void Dispose()
        {
            ForgetStore();
        }

        /// <summary>The currency shop's slot showing the given shop row (coin rows first, then gem rows).</summary>
        static GameObject ShopSlot(int shopDataId)
        {
            // Slots are named from zero while shop ids start at one, so ShopSlot(5) finds
            // "Item04"; D2 pads to two digits. First throws if no slot matches, and the true
            // argument includes inactive slots.
            return Game.UI<UICurrencyShop>().GetComponentsInChildren<UIEnergyShopSlot>(true).First(s => s.name == string.Format("Item{0:D2}", shopDataId - 1)).gameObject;
        }

        static void CloseMessage()
        {
            Game.UI<UIMessage>().OnCancelClick();
            // Two frames let the message finish hiding. The following assertion ensures that a
            // later "message shown" check refers to a new message, not this one.
            Engine.RunFrames(2);
            Assert.False(UIMessage.isInstanceShown);
        }

        [Fact]
        public void GemsAreGivenForAPaidStorePurchaseAndNotForAnUnpaidOne()
        {
            LaunchToMenu();
            Game.UI<UITopLeft>().OnGemsClick();
            Engine.RunFrames(3);
            Assert.True(Game.UI<UICurrencyShop>().isShown);
            Assert.Equal(State.Shop, StateManager.currentState);
            // The label shows the price of the store product behind row 5.
            Assert.Equal("$0.99", ShopSlot(5).GetComponentInChildren<UICostLabel>(true).GetComponent<UILabel>().text);

            // No purchase has been marked complete, so this attempt fails: no gems, an error
            // message, and no record of real money paid.
            ShopSlot(5).SendMessage("OnClick");
            Engine.RunFrames(3);
            Assert.Equal(0, CurrencyManager.gemCount);
            Assert.True(UIMessage.isInstanceShown);
            Assert.False(ShopManager.hasPaidRealMoney);
            CloseMessage();

            Engine.RunSeconds(2.1f);
            // Marks the gems product complete, so the next click on the same row goes through and
            // grants the row's 15 gems.
            Prime31.GoogleIAB.TestCompletePurchase(HandfulOfGems);
            ShopSlot(5).SendMessage("OnClick");
            Engine.RunFrames(3);
            Assert.Equal(15, CurrencyManager.gemCount);
            Assert.True(UIMessage.isInstanceShown);
            Assert.True(ShopManager.hasPaidRealMoney);

            // No frames are run, so the return to the main menu state happens within the back
            // handler itself.
            Game.UI<UICurrencyShop>().OnBackClick();
            Assert.Equal(State.MainMenu, StateManager.currentState);
            Game.NoExceptions();
        }

        [Fact]
        public void CoinsAreBoughtWithGemsAndRefusedWhenGemsAreShort()
        {
            LaunchToMenu();
            Game.UI<UITopLeft>().OnCoinsClick();
            Engine.RunFrames(3);

            // With no gems the coin row is refused and the coin count stays 0.
            ShopSlot(2).SendMessage("OnClick");
            Engine.RunFrames(2);
            Assert.Equal(0, CurrencyManager.coinCount);
            Assert.True(UIMessage.isInstanceShown);
            CloseMessage();

            // Row 2 costs 10 gems for 1250 coins, so 12 gems leave 2 after the purchase.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 12));
            ShopSlot(2).SendMessage("OnClick");
            Engine.RunFrames(2);
            Assert.Equal(1250, CurrencyManager.coinCount);
            Assert.Equal(2, CurrencyManager.gemCount);
            Game.NoExceptions();
        }

        [Fact]
        public void ACardMachineDrawCostsCoinsAndGivesACardShownByTheMachine()
        {
            LaunchToMenu();
            // The basic draw costs 300 coins: 350 leaves 50.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Coin, 350));
            // Cards are counted before the draw, so the check holds whatever the fresh save starts
            // with.
            int copies = CardManager.totalCards;
            Game.UI<UIMainMenu>().OnCardShopClick();
            Engine.RunFrames(2);
            Assert.True(Game.UI<UICardShop>().isShown);
            Assert.Equal(State.CardMachine, StateManager.currentState);

            Game.UI<UICardShop>().OnBasicCardMachineShopClick();
            Engine.RunFrames(2);
            Assert.Equal(50, CurrencyManager.coinCount);
            Assert.Equal(copies + 1, CardManager.totalCards);
            UICardMachine machine = Game.UI<UICardMachine>();
            Assert.True(machine.isShown);

            // The player sends the card out; it is revealed in the card info, whose back closes
            // the machine and returns to the card shop.
            Engine.RunSeconds(1.5f);
            machine.OnBackClick();
            // A bounded wait: the test fails rather than hangs if the card info never opens.
            Assert.True(Engine.RunUntil(() => UICardInfo.isShowing, 300));
            UICardInfo info = Game.UI<UICardInfo>();
            // Three seconds let the reveal play before back is pressed.
            Engine.RunSeconds(3f);
            info.OnBackClick();
            Engine.RunFrames(2);
            // A rarer card's reveal may still run: back skips it, and the next back closes.
            if (UICardInfo.isShowing)
            {
                info.OnBackClick();
                Engine.RunFrames(2);
            }
            Assert.False(UICardInfo.isShowing);
            Assert.False(machine.isShown);
            Assert.True(Game.UI<UICardShop>().isShown);
            Game.NoExceptions();
        }

        [Fact]
        public void TheCardShopRefusesADrawWhenShortAndTheAdvanceMachineTakesGems()
        {
            LaunchToMenu();
            int copies = CardManager.totalCards;
            UICardShop shop = Game.UI<UICardShop>();
            Game.UI<UIMainMenu>().OnCardShopClick();
            Engine.RunFrames(2);

            // With no coins the draw is refused. No card is added, the message is shown, and both
            // the shop and the machine are hidden.
            shop.OnBasicCardMachineShopClick();
            Engine.RunFrames(2);
            Assert.Equal(copies, CardManager.totalCards);
            Assert.True(UIMessage.isInstanceShown);
            Assert.False(shop.isShown);
            Assert.False(Game.UI<UICardMachine>().isShown);

            // Getting gems brings the shop back; the advance machine then takes 25 of them.
            CloseMessage();
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 30));
            // The shop returns on its own once gems are added, without any call from the test.
            Assert.True(Engine.RunUntil(() => shop.isShown, 100));
            Engine.RunSeconds(2.1f);
            shop.OnAdvanceCardMachineShopClick();
            Engine.RunFrames(2);
            // 30 gems minus the 25 the advance machine takes leaves 5.
            Assert.Equal(5, CurrencyManager.gemCount);
            Assert.Equal(copies + 1, CardManager.totalCards);
            Assert.True(Game.UI<UICardMachine>().isShown);
            Game.NoExceptions();
        }

        [Fact]
        public void BuyingThePackOfferedGivesItsCardsOnlyWhenPaid()
        {
            LaunchToMenu();
            // Ids of the cards in the offered pack; none of them are unlocked on a fresh save.
            int[] packCards = { 13, 3, 21, 25, 90 };
            PackManager.CheckShowPack();
            Engine.RunFrames(2);
            // Single throws unless the popup holds exactly one pack slot.
            UIPackSlot offer = Game.UI<UIPackPopup>().GetComponentsInChildren<UIPackSlot>(true).Single();
            Assert.True(offer.isShown);

            // The unpaid attempt hides the offer, unlocks none of the pack's cards and leaves the
            // tier at Starter.
            offer.OnBuyPackClick();
            Engine.RunFrames(3);
            Assert.False(offer.isShown);
            Assert.DoesNotContain(packCards, CardManager.IsCardIdUnlocked);
            Assert.Equal(Tier.Starter, PackManager.tier);

            Engine.RunSeconds(2.1f);
            // The offer is checked again so that it is shown again before the paid attempt.
            PackManager.CheckShowPack();
            Engine.RunFrames(2);
            Assert.True(offer.isShown);
            Prime31.GoogleIAB.TestCompletePurchase(StarterPack);
            offer.OnBuyPackClick();
            Engine.RunFrames(3);
            Assert.All(packCards, id => Assert.True(CardManager.IsCardIdUnlocked(id)));
            // Buying the starter pack moves the tier straight to T3.
            Assert.Equal(Tier.T3, PackManager.tier);
            Assert.False(offer.isShown);
            // The granted cards are revealed in the card info.
            Assert.True(UICardInfo.isShowing);
            Game.NoExceptions();
        }

        [Fact]
        public void ThePacksScreenListsTheOfferedPackAtASaleBelowItsValue()
        {
            LaunchToMenu();
            PackManager.CheckShowPack();
            Engine.RunFrames(2);
            UIPackSlot offer = Game.UI<UIPacks>().GetComponentsInChildren<UIPackSlot>(true).Single();
            Assert.True(offer.isShown);
            // Five item slots, one for each of the pack's five card ids listed in the previous
            // test.
            Assert.Equal(5, offer.GetComponentsInChildren<UIPackItemSlot>(true).Length);
            Assert.Equal("57% Off Sale!", offer.transform.Find("_discountPercLabel").GetComponent<UILabel>().text);

            // The balloon pack offers a card of the player's rank: rank 1 for a new player.
            PackItem balloon = PackManager.GenerateBalloonPackItem(1);
            // The balloon pack's sale value must be greater than its shop cost.
            Assert.True(balloon.saleValue > balloon.shopItem.shopData.cost.floatAmount);
            Game.NoExceptions();
        }

        [Fact]
        public void ALockedDeckSlotIsBoughtWithGemsAndRefusedWhenShort()
        {
            LaunchToMenu();
            Game.UI<UIStartButtons>().OnStartGameClick();
            Engine.RunFrames(2);
            int deckSize = CardManager.deckSize;
            UIDeckSlotForSale locked = Game.UI<UIPrepareGame>().GetComponentsInChildren<UIDeckSlotForSale>(true).First();
            // A deck holds 8 slots, and each one not yet owned is offered for sale. For example, a
            // deck size of 3 leaves 5 slots for sale.
            Assert.Equal(8 - deckSize, Game.UI<UIPrepareGame>().GetComponentsInChildren<UIDeckSlotForSale>(true).Length);

            locked.OnClick();
            Engine.RunFrames(2);
            // The purchase only happens after the confirm dialog, and with 0 gems it is refused.
            Game.UI<UIMessage>().OnConfirmClick();
            Engine.RunFrames(2);
            Assert.Equal(deckSize, CardManager.deckSize);
            Assert.True(UIMessage.isInstanceShown);
            CloseMessage();

            // 100 gems is exactly the slot's price, so the gem count ends at 0.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 100));
            locked.OnClick();
            Engine.RunFrames(2);
            Game.UI<UIMessage>().OnConfirmClick();
            Engine.RunFrames(2);
            Assert.Equal(deckSize + 1, CardManager.deckSize);
            Assert.Equal(0, CurrencyManager.gemCount);
            // The bought slot no longer appears among those for sale.
            Assert.Equal(8 - deckSize - 1, Game.UI<UIPrepareGame>().GetComponentsInChildren<UIDeckSlotForSale>(true).Length);
            Game.NoExceptions();
        }

        [Fact]
        public void OutOfEnergyTheEnergyShopSellsCoffeeForGemsAndTheBattleThenStarts()
        {
            LaunchToMenu();
            // Consumes energy until ConsumeEnergy returns false, which leaves the energy count at
            // 0.
            while (EnergyManager.ConsumeEnergy())
            {
            }
            Game.UI<UIStartButtons>().OnStartGameClick();
            // Starting with no energy opens the energy shop instead of the battle.
            Game.UI<UIPrepareGame>().OnStartGameClick();
            Engine.RunFrames(2);
            UIEnergyShop shop = Game.UI<UIEnergyShop>();
            Assert.True(shop.isShown);
            Assert.False(GameManager.isInGame);
            // Single throws unless exactly one slot is named Item01.
            GameObject potOfCoffee = shop.GetComponentsInChildren<UIEnergyShopSlot>(true).Single(s => s.name == "Item01").gameObject;

            // With 0 gems the purchase is refused and energy stays at 0.
            potOfCoffee.SendMessage("OnClick");
            Engine.RunFrames(2);
            Assert.Equal(0, EnergyManager.energyCount);
            Assert.True(UIMessage.isInstanceShown);
            CloseMessage();

            // 10 gems buy 10 energy and leave 0 gems.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 10));
            potOfCoffee.SendMessage("OnClick");
            Engine.RunFrames(2);
            Assert.Equal(10, EnergyManager.energyCount);
            Assert.Equal(0, CurrencyManager.gemCount);
            // Confirming the success message also closes the energy shop.
            Game.UI<UIMessage>().OnConfirmClick();
            Engine.RunFrames(2);
            Assert.False(shop.isShown);

            Game.UI<UIStartButtons>().OnStartGameClick();
            Game.UI<UIPrepareGame>().OnStartGameClick();
            Assert.True(Engine.RunUntil(() => StateManager.currentState == State.Game, 300));
            // Entering the battle takes one energy, so 10 becomes 9.
            Assert.Equal(9, EnergyManager.energyCount);
            Game.NoExceptions();
        }

        [Fact]
        public void ACardWithEnoughCopiesAndCoinsEvolvesIntoTheNextCardOfItsChain()
        {
            LaunchToMenu();
            UICardInfo info = Game.UI<UICardInfo>();
            CardItem ballista = CardManager.GetUnlockedCardItem(1);
            // Adds four copies to the one already owned, giving five copies.
            CardManager.UnlockAddNewCard(1, 4);
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Coin, 9));

            // Five copies but 9 of the 10 coins: the quick shop is offered instead.
            CardUIManager.ShowCardInfo(ballista, false, true);
            info.OnUpgradeClick();
            Engine.RunFrames(2);
            Assert.True(UIMessage.isInstanceShown);
            Assert.False(CardManager.IsCardIdUnlocked(2));
            CloseMessage();

            // With exactly 10 coins the evolve spends them all, spends every copy of the card and
            // unlocks card 2.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Coin, 1));
            info.OnUpgradeClick();
            Engine.RunFrames(2);
            Assert.True(CardManager.IsCardIdUnlocked(2));
            Assert.Equal(0, CurrencyManager.coinCount);
            Assert.Equal(0, ballista.amount);
            Assert.True(Game.UI<UIUpgrade>().isShown);

            // One copy of Ballista II is not enough to evolve it, whatever the coins.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Coin, 500));
            CardUIManager.ShowCardInfo(CardManager.GetUnlockedCardItem(2), false, true);
            info.OnUpgradeClick();
            Engine.RunFrames(2);
            Assert.False(CardManager.IsCardIdUnlocked(3));
            // The refused evolve leaves the coins untouched.
            Assert.Equal(500, CurrencyManager.coinCount);
            Game.NoExceptions();
        }

        [Fact]
        public void ASubscriptionIsTakenOnlyWhenPaidAndEndsWhenItExpires()
        {
            LaunchToMenu();
            // No purchase has been marked complete, so subscribing fails and a message is shown.
            Game.UI<UISubscription>().OnSubscribeClick();
            Engine.RunFrames(3);
            Assert.False(SubscriptionManager.isSubscribed);
            CloseMessage();

            Engine.RunSeconds(2.1f);
            // Marks the subscription product complete so that the next subscribe succeeds.
            Prime31.GoogleIAB.TestCompletePurchase("com.dorsalio.3dtd.subscribe");
            Game.UI<UISubscription>().OnSubscribeClick();
            Engine.RunFrames(3);
            Assert.True(SubscriptionManager.isSubscribed);
            Assert.True(UIMessage.isInstanceShown);

            // Relaunched on a save whose subscription ran out yesterday.
            DateTimeUtils.SetPlayerPrefs("SubscriptionExpiringDateTime", DateTimeUtils.Now().AddDays(-1));
            // The engine is reset and the loader scene is loaded again, so the subscription state
            // is read again from the saved expiry date.
            Engine.Reset();
            SceneManager.LoadScene("Loader");
            Engine.RunSeconds(3f);
            // A saved expiry in the past ends the subscription on launch.
            Assert.False(SubscriptionManager.isSubscribed);
            Game.NoExceptions();
        }
    }
}
