/*
 * Shows the card collection as a scrollable grid of UICardSlot objects fed by
 * CardManager.collectionUpdatedEvent. Showing the panel asks CardManager to publish the list,
 * which reaches Init through the subscription made in Awake. Init reuses existing slots, adds new
 * ones from the prefab, and hides any left over. The orbit camera is disabled while the scroll
 * view is being dragged.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Firebase.Analytics;
using CalriRio;

public class UICardCollection : UIGroupedBaseSlots
{
    private void Awake()
    {
        _scrollView.onDragStarted += DisableCameraRotation;
        _scrollView.onDragFinished += EnableCameraRotation;
        // Paired with the unsubscription in OnDestroy; without it, the static event would keep a
        // reference to this destroyed component.
        CardManager.collectionUpdatedEvent += Init;
    }

    private void OnDestroy()
    {
        _scrollView.onDragStarted -= DisableCameraRotation;
        _scrollView.onDragFinished -= EnableCameraRotation;
        CardManager.collectionUpdatedEvent -= Init;
    }

    private void DisableCameraRotation()
    {
        GE_OrbitCamera.SetEnabled(false);
    }

    private void EnableCameraRotation()
    {
        GE_OrbitCamera.SetEnabled(true);
    }

    protected override void Toggle(bool doShow)
    {
        base.Toggle(doShow);

        if (doShow == true)
        {
            // This refresh fills the slots through the collection event before the grid is
            // repositioned.
            CardManager.InvokeCollectionUpdated();
            RepositionGrid();
        }
    }

    protected override void Init(List<BaseItem> items, bool resetView = true)
    {
        for (int i = 0; i < items.Count; i++)
        {
            var eachItem = items[i];
            UICardSlot cardSlot = null;
            if (i < _itemSlots.Count)
            {
                cardSlot = _itemSlots[i].GetComponent<UICardSlot>();
            }
            else
            {
                var obj = NGUITools.AddChild(_grid.gameObject, _slotPrefab);
                cardSlot = obj.GetComponent<UICardSlot>();
                _itemSlots.Add(cardSlot);
            }

            if (cardSlot == null)
            {
                continue;
            }

            cardSlot.InitSlot(eachItem);
            cardSlot.Toggle(true);
            // The zero-padded index keeps name order equal to list order, so 0009CardSlot sorts
            // before 0010CardSlot.
            cardSlot.name = i.ToString("0000") + "CardSlot";
        }

        // Surplus slots are hidden rather than destroyed, so a longer list later reuses them.
        for (int i = items.Count; i < _itemSlots.Count; i++)
        {
            var cardSlot = (UICardSlot)_itemSlots[i];
            cardSlot.Toggle(false);
        }
        
        if (resetView == true)
        {
            RepositionGrid();
        }
    }

    public void OnQuickCardShopClick()
    {
        // Game preparation is cancelled before the card shop switches the state to CardMachine and
        // shows its UI.
        GameManager.CancelPrepareGame();
        CardShopManager.ToggleUI();
    }
}
