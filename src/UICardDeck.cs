/*
 * Builds the deck grid from CardManager's deck list. Existing slots are reused, new ones are added
 * up to deckSize, slots past the item count are set empty, and locked placeholders fill the gap up
 * to MAX_DECK_SIZE. Showing the panel stops slot shaking, starts a coroutine that selects a random
 * filled slot, and raises the deck-updated event, which runs Init through the Awake subscription.
 * Hiding ends any selector swap and hides the selector buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CalriRio;

public class UICardDeck : UIGroupedBaseSlots
{
	[SerializeField]
	private GameObject _lockDeckSlotPrefab;

	/// <summary>
	/// Locked placeholders from the last Init; they are destroyed and the list is emptied at the
	/// start of each Init, so repeated deck updates don't stack them.
	/// </summary>
	private List<GameObject> _lockSlotGoList = new List<GameObject>();


    //----------------------------------------------------------------------
    // PRIVATE METHODS
    //----------------------------------------------------------------------

    private void Awake()
	{
        CardManager.deckUpdatedEvent += Init;
        UICardSelector.cardSwappedEvent += ToggleShake;
	}

    private void OnDestroy()
    {
        CardManager.deckUpdatedEvent -= Init;
        UICardSelector.cardSwappedEvent -= ToggleShake;
    }

    protected override void Toggle(bool doShow)
    {
        base.Toggle(doShow);

        if (doShow)
        {
            ToggleShake(false);
            StartCoroutine(ShowRandomDeckCardInfoCoroutine());
            // Init runs here through the Awake subscription, after the coroutine started above has
            // paused on its first yield.
            CardManager.InvokeDeckUpdated();
        }
        else
        {
            CardUIManager.EndSelectorSwap();
            CardUIManager.HideSelectorButtonsUI();
        }
    }

    protected override void Init(List<BaseItem> items, bool doReposition = true)
	{
		DestroySlotsForSale();

        int itemCount = items.Count;

        // loop deck size
        for (int i = 0; i < CardManager.deckSize; i++)
		{
			UICardSlot slot = null;
			// Slots are reused by index; a new one is created only when the list is shorter than
			// deckSize.
			if (i < _itemSlots.Count)
			{
				slot = _itemSlots[i].GetComponent<UICardSlot>();
			}
			else
			{
				GameObject go = NGUITools.AddChild(_grid.gameObject, _slotPrefab);
				slot = go.GetComponent<UICardSlot>();

				_itemSlots.Add(slot);
			}

			if (slot == null) { continue; }

            // loop item count
			if (i < itemCount)
			{
				BaseItem item = items[i];
                
				slot.InitSlot(item);
			}
			else
			{
                // Fill up unownedslot if not enough deck
				slot.SetToEmpty();
            }

            // Toggle slot on or off
			slot.Toggle(true);

			slot.transform.localEulerAngles = Vector3.zero;

            // Two-digit padding gives names such as 03DeckSlot for i = 3.
            slot.name = i.ToString("00") + "DeckSlot";
        }

        // Toggle locked slot 
        int lockAmount = CardManager.MAX_DECK_SIZE - CardManager.deckSize;

        // For example, MAX_DECK_SIZE 8 and deckSize 6 give 2 locked placeholders after the deck
        // slots.
        if (lockAmount > 0)
        {
            for (int i = 0; i < lockAmount; i++)
            {
                GameObject go = NGUITools.AddChild(_grid.gameObject, _lockDeckSlotPrefab);

                _lockSlotGoList.Add(go);
            }
        }

        if (doReposition) { Reposition(); }
	}

    private IEnumerator ShowRandomDeckCardInfoCoroutine()
    {
        // Waiting one frame lets the Init raised by Toggle fill the slots before one is picked.
        yield return null;

        UICardSlot randomSlot = null;
        int retryCount = 0;
        // Retry so that an empty slot is not picked
        while (randomSlot == null || randomSlot.cardItem == null)
        {
            randomSlot = (UICardSlot)_itemSlots[Random.Range(0, _itemSlots.Count)];

            // The check runs after each pick, so the twelfth pick ends the coroutine with nothing
            // selected, even if it landed on a filled slot.
            if (retryCount++ > 10)
            {
                yield break;
            }
        }

        CardUIManager.SelectSlot(randomSlot);
        CardUIManager.HideSelectorButtonsUI();
    }

    //----------------------------------------------------------------------
    // PRIVATE FUNCTIONS
    //----------------------------------------------------------------------

    private void DestroySlotsForSale()
    {
        // Walks backward so removal doesn't skip entries; entries whose object is already gone are
        // dropped without calling Destroy.
        for (int i = _lockSlotGoList.Count - 1; i >= 0; i--)
        {
            GameObject go = _lockSlotGoList[i];

            if (go != null)
            {
                Destroy(go);
            }

            _lockSlotGoList.Remove(go);
        }
    }

    /// <summary>
    /// Applies the flag to every slot; Toggle passes false so no slot is shaking when the deck
    /// opens.
    /// </summary>
    private void ToggleShake(bool shake = true)
    {
        foreach (UICardSlot slot in _itemSlots)
        {
            slot.ToggleShake(shake);
        }
    }
}
