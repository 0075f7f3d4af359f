/*
 * Rebuilds the pack display from scratch on each Init. Card items go into the main grid at
 * _cardScale, and every other item goes into the extra grid using _extraSlotPrefab.
 */
using UnityEngine;
using System.Collections.Generic;
using CalriRio;

public class UIBalloonPackSlot : UIPackSlot {
    ////// VARIABLES //////
    [SerializeField] private GameObject _extraSlotPrefab;
	[SerializeField] private UIGrid _extraGrid;
	private GameObject _extraGridGO;

    ///// PRIVATE METHODS /////
    protected override void Init(List<BaseItem> bItems, bool doReposition = true) {
        DestroySlots();

        foreach(var bItem in bItems) {
	        GameObject slotGO = null;

	        if(bItem is CardItem) {
		        slotGO = NGUITools.AddChild(_grid.gameObject, _cardSlotPrefab);
		        
		        // modify scale
		        slotGO.transform.localScale = Vector3.one * _cardScale;
	        } else slotGO = NGUITools.AddChild(_extraGrid.gameObject, _extraSlotPrefab);

	        // Items whose slot object or UIBaseSlot component is missing get no entry in
	        // _itemSlots and are not initialized.
	        if(slotGO == null) continue;
	        
	        var itemSlot = slotGO.GetComponent<UIBaseSlot>();
	        if(itemSlot == null) continue;

	        _itemSlots.Add(itemSlot);
	        itemSlot.InitSlot(bItem);
        }

        // Callers can pass false to skip layout.
        if(doReposition) Reposition();
    }

    protected override void Reposition() {
	    base.Reposition();
	    // The extra grid is flagged for layout along with the base grid.
	    _extraGrid.repositionNow = true;
    }
}
