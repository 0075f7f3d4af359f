/*
 * Scrollable list of pending Facebook game requests that the player selects and confirms.
 * Confirming adds one energy per selected received energy, sends energy back to all selected
 * askers in one request, deletes each handled request and rebuilds the list. While the list is
 * dragged, the orbit camera is turned off so the drag doesn't also rotate the view.
 */
using System;
using System.Collections.Generic;
using CalriRio;
using UnityEngine;

public class UIFacebookRequests : UIScrollSelectableSlots {
    [SerializeField] GameObject _noSlotHintGO;
    [SerializeField] GameObject _bottomBarGO;
    bool _isStarted;

    void Awake() {
        _scrollView.onDragStarted += DisableCameraRotation;
        _scrollView.onDragFinished += EnableCameraRotation;
        // Reset runs whenever the request store raises its event, including the one raised by
        // OnConfirmClick.
        GameFacebookState.requestUpdatedEvent += Reset;
	}
    
    void Start() {
        Reset();
        _isStarted = true;
    }

    void OnEnable() {
        // Skipped on the first enable, since Start builds the list then. Later enables ask the
        // manager to refresh, and the event that follows rebuilds the list.
        if (_isStarted) GameFacebookManager.RefreshRequests();
    }

    void OnDestroy() {
        _scrollView.onDragStarted -= DisableCameraRotation;
        _scrollView.onDragFinished -= EnableCameraRotation;
        GameFacebookState.requestUpdatedEvent -= Reset;
    }

    void DisableCameraRotation() {
        GE_OrbitCamera.SetEnabled(false);
    }

    void EnableCameraRotation() {
        GE_OrbitCamera.SetEnabled(true);
    }

    void Reset() {
        // The empty hint and the bottom bar are never shown together.
        _noSlotHintGO.SetActive(GameFacebookState.requests.Count <= 0);
        _bottomBarGO.SetActive(GameFacebookState.requests.Count > 0);
        for (int i = 0, count = GameFacebookState.requests.Count; i < count; i++) {
			var request = GameFacebookState.requests[i];
			var slot = (UIFacebookRequestSlot) GetSlot(i);
            slot.Set(this, request);
        }
        RemoveUnusedSlots(GameFacebookState.requests.Count);
        ResetPosition(false);
	}

    public override void OnConfirmClick() {
        var usedSlots = new List<UISlot>();
        var toAskIds = new List<string>();
        foreach (var slot in _slots) {
            var requestSlot = (UIFacebookRequestSlot) slot;
            if (!requestSlot.isSelected) continue;
            usedSlots.Add(requestSlot);
            // Example: two selected SendEnergy requests and one AskEnergy request add two energy
            // and send one request to the asker.
            switch (requestSlot.request.requestActionType) {
                case FacebookGameRequestActionType.SendEnergy:
                    EnergyManager.AddEnergy(1);
                    break;
                case FacebookGameRequestActionType.AskEnergy:
                    // An asker without sender info gets no energy back, but their request is still
                    // deleted below.
                    if (requestSlot.request.fromInfo != null) toAskIds.Add(requestSlot.request.fromInfo.id);
                    break;
            }
            GameFacebookManager.DeleteGameRequest(requestSlot.request);
        }
        if (toAskIds.Count > 0) {
            GameFacebookManager.SendGameRequest(
                LocalizeUtils.Localize(TermCategory.Social, "Send Energies"),
                LocalizeUtils.Localize(TermCategory.Social, "Hey! Here's a energy!"),
                toAskIds,
                FacebookGameRequestActionType.SendEnergy);
        }
        // Slots are collected first and removed after the loop, so _slots isn't changed while it
        // is being walked.
        var hasChanged = usedSlots.Count > 0;
        foreach (var slot in usedSlots) {
            RemoveSlot(slot);
        }
        // Raising the event already runs Reset through its subscription, and Reset then runs again
        // directly.
        if (hasChanged) {
            GameFacebookState.OnRequestsUpdated();
            Reset();
        }
    }
}
