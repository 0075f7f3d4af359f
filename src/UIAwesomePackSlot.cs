/*
 * Lays out a pack's items in two grids. The first _numCardsToReveal cards get full card slots in
 * the main grid at _cardScale. Later cards and all non-card items go into the extra grid at 0.8
 * scale. Later cards of the same rank share one extra slot, whose amount is raised instead of
 * adding another slot. _extraCardDict tracks those slots by rank and is cleared with the other
 * slots in DestroySlots.
 */
using UnityEngine;
using System.Collections.Generic;
using CalriRio;

public class UIAwesomePackSlot : UIPackSlot {
    ////// VARIABLES //////
    [SerializeField] private GameObject _extraCardPrefabGO;
    [SerializeField] private int _numCardsToReveal = 1;
    [SerializeField] private UIGrid _extraGrid;
    private Dictionary<int, UIBaseSlot> _extraCardDict = new Dictionary<int, UIBaseSlot>();
    private int _revealedCardCount = 0;
    private GameObject _extraGridGO;

    ///// PRIVATE METHODS /////
    protected override void Init(List<BaseItem> items, bool doReposition = true) {
        // Reset before each build, so reveal counting starts over for the new item list.
        _revealedCardCount = 0;
        DestroySlots();
        // Cached on the first build and reused afterwards.
        if(_extraGridGO == null) _extraGridGO = _extraGrid.gameObject;
        
        var cardValueDict = new Dictionary<int, float>();
        var otherItemValue = 0f;
        var index = 0;
        
        foreach(var item in items) {
            GameObject slotGO = null;
            
            // cards
            if(item is CardItem) { 
                // sort cards
                var cardItem = (CardItem)item;
                var cardRank = cardItem.rank;
                if(!cardValueDict.ContainsKey(cardRank)) cardValueDict.Add(cardRank, 0f);
                cardValueDict[cardRank] +=ShopManager.GetRealMoneyValue(cardItem);

                // normal cards
                if (_revealedCardCount < _numCardsToReveal) {
                    // Example with _numCardsToReveal = 1 and cards of ranks 3, 5, 5. The rank-3
                    // card gets a main-grid slot. The first rank-5 card gets a new extra slot, and
                    // the second adds 1 to that slot.
                    slotGO = NGUITools.AddChild(_grid.gameObject, _cardSlotPrefab);
                    var slot = slotGO.GetComponent<UIBaseSlot>();
                    _itemSlots.Add(slot);

                    // modify scale
                    slotGO.transform.localScale = Vector3.one * _cardScale;
                    slot.InitSlot(item);
                    slot.name = "PackSlot" + index;
                } else {
                    // duplicates
                    if(_extraCardDict.ContainsKey(cardRank)) {
                        // A duplicate adds 1 to the existing slot, whatever its own amount is.
                        var packSlot = (UIPackItemSlot)_extraCardDict[cardRank];
                        packSlot.AddAmount(1);
                    } else { // new card
                        slotGO = NGUITools.AddChild(_extraGridGO, _extraCardPrefabGO);
                        var packSlot = slotGO.GetComponent<UIPackItemSlot>();
                        if(packSlot != null) _extraCardDict.Add(cardRank, packSlot);
                        // Extra-grid slots are drawn at 0.8 scale, like the non-card slots below.
                        slotGO.transform.localScale = Vector3.one * 0.8f;
                        _itemSlots.Add(packSlot);
                        packSlot.InitSlot(item);
                        packSlot.name = "PackSlot" + index;
                    }
                }

                // Every card is counted, revealed or not, and non-card items are not counted.
                // Reveal order therefore follows the order of cards in items.
                _revealedCardCount++;
            } else { 
                // not cards
                slotGO = NGUITools.AddChild(_extraGridGO, _extraCardPrefabGO);
                
                var packSlot = slotGO.GetComponent<UIPackItemSlot>();
                _itemSlots.Add(packSlot);
                packSlot.InitSlot(item);
                packSlot.name = "PackSlot" + index;
                slotGO.transform.localScale = Vector3.one * 0.8f;
                
                otherItemValue += ShopManager.GetRealMoneyValue(item);
            }
            
            // index advances for every item, so slot names follow each item's position in items,
            // including duplicates that create no slot.
            index++;
        }
        
        // Callers can pass false to skip layout.
        if(doReposition) Reposition();
    }

    protected override void Reposition() {
        base.Reposition();
        // The extra grid is also flagged, so it lays itself out on its next update.
        _extraGrid.repositionNow = true;
    }
    
    protected override void DestroySlots() {
        base.DestroySlots();
        // Clearing the ranks keeps a rebuilt pack from adding amounts to slots left over from the
        // previous build.
        _extraCardDict.Clear();
    }
}
