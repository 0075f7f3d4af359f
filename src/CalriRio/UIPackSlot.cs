/*
 * Displays one pack offer. It fills in the value and price labels, the discount percentage and a
 * price breakdown, builds a grid with one item slot per item, and runs a countdown that closes the
 * offer. InitPack fills the labels, rebuilds the grid through Init and shows the view. While the
 * object is enabled, a repeating invoke ticks the countdown once a second and calls OnBackClick
 * when it reaches zero. The buy button goes through ShopManager.TryPurchase. On success the pack
 * goes to PackManager.ReceivePack, ads are removed and the view hides; on failure it closes the
 * same way as the back button.
 */
namespace CalriRio
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class UIPackSlot : UIBase
    {
        [SerializeField] protected GameObject _cardSlotPrefab;

        [SerializeField] protected UIGrid _grid;

        [SerializeField] protected UILabel _timerLabel;

        [SerializeField] protected UILabel _totalValueLabel;

        [SerializeField] protected UILabel _saleValueLabel;

        [SerializeField] private UILabel _discountPercLabel;

        [SerializeField] private UILabel _priceBreakdownLabel;

        /// <summary>
        /// Length of the countdown in seconds. It starts again from this full value every time the
        /// object is enabled.
        /// </summary>
        [SerializeField] protected int _autoHideSeconds = 120;

        [SerializeField] protected float _cardScale = 1f;

        protected PackItem _packItem;
        protected List<UIBaseSlot> _itemSlots = new List<UIBaseSlot>();
        private float _autoHideRemainingSeconds;

        void OnEnable()
        {
            SetAutoHideTimeSpan(_autoHideSeconds);
            // The method is found by its name string, so renaming AutoHideCheck stops the
            // countdown with no compile error. The first tick comes after 1 s and then one every
            // second.
            InvokeRepeating("AutoHideCheck", 1f, 1f);
        }

        void OnDisable()
        {
            // CancelInvoke with no argument stops every pending invoke on this behaviour.
            // Disabling pauses the countdown, and the next OnEnable restarts it from the full
            // time.
            CancelInvoke();
        }

        public virtual void InitPack(PackItem packItem, bool resetView = true)
        {
            // When the shop item has no ShopData, nothing is updated or shown, and the view keeps
            // its previous labels, slots and _packItem.
            ShopData shopData = packItem.shopItem.shopData;
            if (shopData == null)
            {
                return;
            }

            _totalValueLabel.text = packItem.saleValueString;
            _saleValueLabel.text = shopData.costFullString;
            // The percentage is the share of the full value saved. For example, a cost of 4.99
            // against a sale value of 19.99 gives (1 - 0.2496) * 100 = 75.04, which rounds to 75.
            _discountPercLabel.text = LocalizeUtils.LocalizeFormat(TermCategory.Shop, "{0}% Off Sale!",
                LocalizeUtils.GetSalePercentageString(Mathf.RoundToInt((1f - shopData.cost.floatAmount / packItem.saleValue) * 100f)));

            // Joins the parts with " + " and adds the total. Parts "5" and "10" with a total "15"
            // give "5 + 10 = 15".
            var priceBreakdownString = string.Join(" + ", packItem.priceBreakdownStrings);
            priceBreakdownString += string.Format(" = {0}", packItem.saleValueString);
            _priceBreakdownLabel.text = priceBreakdownString;

            // Kept for the purchase handlers, which act on whatever pack was set up last.
            _packItem = packItem;
            Init(packItem.items, resetView);

            Toggle(true);
        }

        protected virtual void Init(List<BaseItem> items, bool doReposition = true)
        {
            // Old slots are destroyed first so that calling InitPack again replaces the grid
            // instead of adding to it.
            DestroySlots();

            foreach (BaseItem bItem in items)
            {
                GameObject cardGO = null;
                cardGO = NGUITools.AddChild(_grid.gameObject, _cardSlotPrefab);

                if (cardGO == null)
                {
                    continue;
                }

                UIBaseSlot slot = cardGO.GetComponent<UIBaseSlot>();
                if (slot == null)
                {
                    continue;
                }

                _itemSlots.Add(slot);

                slot.InitSlot(bItem);

                // The scale is set after InitSlot, once per new slot, so every item in the grid
                // uses the same _cardScale.
                slot.transform.localScale = Vector3.one * _cardScale;
            }

            // Callers that pass resetView false skip the grid layout pass and leave the children
            // where they were created.
            if (doReposition)
            {
                Reposition();
            }
        }

        private void AutoHideCheck()
        {
            if (_autoHideRemainingSeconds > 0f)
            {
                // Counts down in whole seconds and updates the label on each tick. With 120, the
                // value reaches 0 on the 120th tick and the next tick closes the view, about 121 s
                // after it was enabled.
                SetAutoHideTimeSpan(_autoHideRemainingSeconds - 1f);

                return;
            }

            OnBackClick();
        }

        private void SetAutoHideTimeSpan(float remainingSeconds)
        {
            _autoHideRemainingSeconds = remainingSeconds;
            _timerLabel.text = DateTimeUtils.ToDisplayString(TimeSpan.FromSeconds(_autoHideRemainingSeconds), false);
        }

        protected virtual void Reposition()
        {
            if (_grid != null)
            {
                // NGUI's UIGrid lays out its children again on its next update when this flag is
                // set.
                _grid.repositionNow = true;
            }
        }

        protected virtual void DestroySlots()
        {
            // The list is walked from the end so removing the current entry does not shift entries
            // not yet visited. Entries whose object is already destroyed compare equal to null;
            // they are removed from the list and skipped.
            for (int i = _itemSlots.Count - 1; i >= 0; i--)
            {
                UIBaseSlot slot = _itemSlots[i];
                _itemSlots.Remove(slot);

                if (slot == null)
                {
                    continue;
                }

                Destroy(slot.gameObject);
            }
        }

        public void OnBuyPackClick()
        {
            if (_packItem != null)
            {
                // Does nothing when no pack has been set up. Success and failure each arrive
                // through their own callback.
                ShopManager.TryPurchase(_packItem.shopItem, OnPurchaseSuccessful, OnPurchaseFailed);
            }
        }

        public override void OnBackClick()
        {
            Hide();
            // Besides hiding this view, it tells PackManager to close the popup.
            PackManager.TogglePackPopup(false);
        }

        void OnPurchaseSuccessful()
        {
            if (_packItem != null)
            {
                PackManager.ReceivePack(_packItem);
                // Any successful pack purchase also removes ads.
                AdsManager.RemoveAds();
                Hide();
            }
        }

        void OnPurchaseFailed()
        {
            // A failed or cancelled purchase closes the offer the same way the back button does.
            OnBackClick();
        }

    }
}
