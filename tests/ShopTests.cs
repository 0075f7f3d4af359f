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
        const string HandfulOfGems = "com.dorsalio.3dtd.gems1";
        const string StarterPack = "com.dorsalio.3dtd.starterpack";

        /// <summary>A fresh save whose first map is cleared (the second unlocked), so the game waits at the main menu; the card cache reloaded from it.</summary>
        static void LaunchToMenu()
        {
            ForgetStore();
            Game.LaunchToMenu(2);
            Assert.True(BillingManager.isAvailable);
        }

        /// <summary>
        /// The store's statics as a new process has them: no pending purchase to retry, no double-tap
        /// guard, no handlers of billing managers of earlier scenes. Run before and after each test.
        /// </summary>
        static void ForgetStore()
        {
            foreach (FieldInfo f in typeof(Prime31.GoogleIABManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (typeof(System.Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            }
            foreach (string f in new[] { "_purchaseProductId", "_purchaseSucceedAction", "_purchaseFailedAction" })
            {
                typeof(BillingManager).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            typeof(BillingManager).GetField("_lastTransactionTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, -10f);
        }

        public void Dispose()
        {
            ForgetStore();
        }

        static T Screen<T>() where T : Component
        {
            return GameObject.Find("UI Root").GetComponentInChildren<T>(true);
        }

        /// <summary>The currency shop's slot showing the given shop row (coin rows first, then gem rows).</summary>
        static GameObject ShopSlot(int shopDataId)
        {
            return Screen<UICurrencyShop>().GetComponentsInChildren<UIEnergyShopSlot>(true).First(s => s.name == string.Format("Item{0:D2}", shopDataId - 1)).gameObject;
        }

        static void NoExceptions()
        {
            Assert.DoesNotContain(Debug.logLines, line => line.StartsWith("[Exception]"));
        }

        static void CloseMessage()
        {
            Screen<UIMessage>().OnCancelClick();
            Engine.RunFrames(2);
            Assert.False(UIMessage.isInstanceShown);
        }

        [Fact]
        public void GemsAreGivenForAPaidStorePurchaseAndNotForAnUnpaidOne()
        {
            LaunchToMenu();
            Screen<UITopLeft>().OnGemsClick();
            Engine.RunFrames(3);
            Assert.True(Screen<UICurrencyShop>().isShown);
            Assert.Equal(State.Shop, StateManager.currentState);

            ShopSlot(5).SendMessage("OnClick");
            Engine.RunFrames(3);
            Assert.Equal(0, CurrencyManager.gemCount);
            Assert.True(UIMessage.isInstanceShown);
            Assert.False(ShopManager.hasPaidRealMoney);
            CloseMessage();

            Engine.RunSeconds(2.1f);
            Prime31.GoogleIAB.TestCompletePurchase(HandfulOfGems);
            ShopSlot(5).SendMessage("OnClick");
            Engine.RunFrames(3);
            Assert.Equal(15, CurrencyManager.gemCount);
            Assert.True(UIMessage.isInstanceShown);
            Assert.True(ShopManager.hasPaidRealMoney);

            Screen<UICurrencyShop>().OnBackClick();
            Assert.Equal(State.MainMenu, StateManager.currentState);
            NoExceptions();
        }

        [Fact]
        public void CoinsAreBoughtWithGemsAndRefusedWhenGemsAreShort()
        {
            LaunchToMenu();
            Screen<UITopLeft>().OnCoinsClick();
            Engine.RunFrames(3);

            ShopSlot(2).SendMessage("OnClick");
            Engine.RunFrames(2);
            Assert.Equal(0, CurrencyManager.coinCount);
            Assert.True(UIMessage.isInstanceShown);
            CloseMessage();

            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 12));
            ShopSlot(2).SendMessage("OnClick");
            Engine.RunFrames(2);
            Assert.Equal(1250, CurrencyManager.coinCount);
            Assert.Equal(2, CurrencyManager.gemCount);
            NoExceptions();
        }

        [Fact]
        public void ACardMachineDrawCostsCoinsAndGivesACardShownByTheMachine()
        {
            LaunchToMenu();
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Coin, 350));
            int copies = CardManager.totalCards;
            Screen<UIMainMenu>().OnCardShopClick();
            Engine.RunFrames(2);
            Assert.True(Screen<UICardShop>().isShown);
            Assert.Equal(State.CardMachine, StateManager.currentState);

            Screen<UICardShop>().OnBasicCardMachineShopClick();
            Engine.RunFrames(2);
            Assert.Equal(50, CurrencyManager.coinCount);
            Assert.Equal(copies + 1, CardManager.totalCards);
            UICardMachine machine = Screen<UICardMachine>();
            Assert.True(machine.isShown);

            // The player sends the card out; it is revealed in the card info, whose back closes
            // the machine and returns to the card shop.
            Engine.RunSeconds(1.5f);
            machine.OnBackClick();
            Assert.True(Engine.RunUntil(() => UICardInfo.isShowing, 300));
            UICardInfo info = Screen<UICardInfo>();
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
            Assert.True(Screen<UICardShop>().isShown);
            NoExceptions();
        }

        [Fact]
        public void TheCardShopRefusesADrawWhenShortAndTheAdvanceMachineTakesGems()
        {
            LaunchToMenu();
            int copies = CardManager.totalCards;
            UICardShop shop = Screen<UICardShop>();
            Screen<UIMainMenu>().OnCardShopClick();
            Engine.RunFrames(2);

            shop.OnBasicCardMachineShopClick();
            Engine.RunFrames(2);
            Assert.Equal(copies, CardManager.totalCards);
            Assert.True(UIMessage.isInstanceShown);
            Assert.False(shop.isShown);
            Assert.False(Screen<UICardMachine>().isShown);

            // Getting gems brings the shop back; the advance machine then takes 25 of them.
            CloseMessage();
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Gem, 30));
            Assert.True(Engine.RunUntil(() => shop.isShown, 100));
            Engine.RunSeconds(2.1f);
            shop.OnAdvanceCardMachineShopClick();
            Engine.RunFrames(2);
            Assert.Equal(5, CurrencyManager.gemCount);
            Assert.Equal(copies + 1, CardManager.totalCards);
            Assert.True(Screen<UICardMachine>().isShown);
            NoExceptions();
        }

        [Fact]
        public void BuyingThePackOfferedGivesItsCardsOnlyWhenPaid()
        {
            LaunchToMenu();
            int[] packCards = { 13, 3, 21, 25, 90 };
            PackManager.CheckShowPack();
            Engine.RunFrames(2);
            UIPackSlot offer = Screen<UIPackPopup>().GetComponentsInChildren<UIPackSlot>(true).Single();
            Assert.True(offer.isShown);

            offer.OnBuyPackClick();
            Engine.RunFrames(3);
            Assert.False(offer.isShown);
            Assert.DoesNotContain(packCards, CardManager.IsCardIdUnlocked);
            Assert.Equal(Tier.Starter, PackManager.tier);

            Engine.RunSeconds(2.1f);
            PackManager.CheckShowPack();
            Engine.RunFrames(2);
            Assert.True(offer.isShown);
            Prime31.GoogleIAB.TestCompletePurchase(StarterPack);
            offer.OnBuyPackClick();
            Engine.RunFrames(3);
            Assert.All(packCards, id => Assert.True(CardManager.IsCardIdUnlocked(id)));
            Assert.Equal(Tier.T3, PackManager.tier);
            Assert.False(offer.isShown);
            Assert.True(UICardInfo.isShowing);
            NoExceptions();
        }

        [Fact]
        public void ACardWithEnoughCopiesAndCoinsEvolvesIntoTheNextCardOfItsChain()
        {
            LaunchToMenu();
            UICardInfo info = Screen<UICardInfo>();
            CardItem ballista = CardManager.GetUnlockedCardItem(1);
            CardManager.UnlockAddNewCard(1, 4);
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Coin, 9));

            // Five copies but 9 of the 10 coins: the quick shop is offered instead.
            CardUIManager.ShowCardInfo(ballista, false, true);
            info.OnUpgradeClick();
            Engine.RunFrames(2);
            Assert.True(UIMessage.isInstanceShown);
            Assert.False(CardManager.IsCardIdUnlocked(2));
            CloseMessage();

            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Coin, 1));
            info.OnUpgradeClick();
            Engine.RunFrames(2);
            Assert.True(CardManager.IsCardIdUnlocked(2));
            Assert.Equal(0, CurrencyManager.coinCount);
            Assert.Equal(0, ballista.amount);
            Assert.True(Screen<UIUpgrade>().isShown);

            // One copy of Ballista II is not enough to evolve it, whatever the coins.
            CurrencyManager.AddCurrency(new CurrencyItem(ItemType.Coin, 500));
            CardUIManager.ShowCardInfo(CardManager.GetUnlockedCardItem(2), false, true);
            info.OnUpgradeClick();
            Engine.RunFrames(2);
            Assert.False(CardManager.IsCardIdUnlocked(3));
            Assert.Equal(500, CurrencyManager.coinCount);
            NoExceptions();
        }

        [Fact]
        public void ASubscriptionIsTakenOnlyWhenPaidAndEndsWhenItExpires()
        {
            LaunchToMenu();
            Screen<UISubscription>().OnSubscribeClick();
            Engine.RunFrames(3);
            Assert.False(SubscriptionManager.isSubscribed);
            CloseMessage();

            Engine.RunSeconds(2.1f);
            Prime31.GoogleIAB.TestCompletePurchase("com.dorsalio.3dtd.subscribe");
            Screen<UISubscription>().OnSubscribeClick();
            Engine.RunFrames(3);
            Assert.True(SubscriptionManager.isSubscribed);
            Assert.True(UIMessage.isInstanceShown);

            // Relaunched on a save whose subscription ran out yesterday.
            DateTimeUtils.SetPlayerPrefs("SubscriptionExpiringDateTime", DateTimeUtils.Now().AddDays(-1));
            Engine.Reset();
            SceneManager.LoadScene("Loader");
            Engine.RunSeconds(3f);
            Assert.False(SubscriptionManager.isSubscribed);
            NoExceptions();
        }
    }
}
