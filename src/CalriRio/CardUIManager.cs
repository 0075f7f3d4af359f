/*
 * Relays card UI requests as static events. Each method raises its event only when it has
 * subscribers, and those subscribers do the actual showing and hiding. ToggleCollectionUI also
 * switches the global state. ShowCardInfo opens the info panel, publishes the card, and clears the
 * card's new mark in CardManager.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace CalriRio
{
    public static class CardUIManager
    {
        public static event UnityAction<bool> collectionUIToggledEvent;
        public static event UnityAction<bool> deckUIToggledEvent;
        public static event UnityAction selectorButtonsUIToggledEvent;
        public static event UnityAction selectorSwapEndedEvent;
        public static event UnityAction<UICardSlot> slotSelectedEvent;
        public static event UnityAction inGameDeckHidEvent;
        public static event UnityAction<CardItem, bool, bool> cardInfoShownEvent;
        public static event UnityAction<bool> cardInfoToggledEvent;

        public static void ToggleCollectionUI(bool doShow = true)
        {
            // Sets State.Collection whatever doShow is, so a call that hides the collection also
            // leaves the state at Collection.
            StateManager.Set(State.Collection);

            if (collectionUIToggledEvent != null)
            {
                collectionUIToggledEvent.Invoke(doShow);
            }
        }
        
        public static void ToggleDeckUI(bool doShow = true)
        {
            if (deckUIToggledEvent != null)
            {
                deckUIToggledEvent.Invoke(doShow);
            }
        }
        
        public static void HideSelectorButtonsUI()
        {
            if (selectorButtonsUIToggledEvent != null)
            {
                selectorButtonsUIToggledEvent.Invoke();
            }
        }

        public static void EndSelectorSwap()
        {
            if (selectorSwapEndedEvent != null)
            {
                selectorSwapEndedEvent.Invoke();
            }
        }

        public static void SelectSlot(UICardSlot slot)
        {
            if (slotSelectedEvent != null)
            {
                slotSelectedEvent.Invoke(slot);
            }
        }

        public static void HideInGameDeckUI()
        {
            if (inGameDeckHidEvent != null)
            {
                inGameDeckHidEvent.Invoke();
            }
        }

        public static void ShowCardInfo(CardItem cardItem, bool animate = false, bool showUpgradeButton = true)
        {
            if (cardItem == null)
            {
                Debug.LogError("CardUIManager:ShowCardInfo - cardItem=null");
                return;
            }

            // The panel is opened before the card is published, so cardInfoShownEvent listeners
            // run with the panel already shown.
            ToggleCardInfo();

            if (cardInfoShownEvent != null)
            {
                cardInfoShownEvent.Invoke(cardItem, animate, showUpgradeButton);
            }

            // The new mark is cleared after the event, so cardInfoShownEvent listeners still see
            // IsCardNew return true for this card.
            CardManager.RemoveCardIsNew(cardItem.data.id);
        }

        public static void ToggleCardInfo(bool isShown = true)
        {
            if (cardInfoToggledEvent != null)
            {
                cardInfoToggledEvent.Invoke(isShown);
            }
        }
    }
}
