/*
 * Star counter shown only in Endless worlds. It listens for world changes to toggle its visibility
 * and for star updates to show the count as "x" followed by the number.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIEndlessProgress : UIBase 
{
    [SerializeField] private UILabel _label;

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the static events stop calling this
        // object once it is destroyed.
        WorldManager.worldChangedEvent += CheckToggle;
        WorldController.starCountUpdatedEvent += UpdateStars;
    }

    private void OnDestroy()
    {
        WorldManager.worldChangedEvent -= CheckToggle;
        WorldController.starCountUpdatedEvent -= UpdateStars;
    }

    private void CheckToggle(WorldItem worldItem)
    {
        Toggle(worldItem.worldType == WorldType.Endless);
    }

    private void UpdateStars(int stars)
    {
        // Star updates outside Endless worlds are ignored and leave the label unchanged.
        if (WorldManager.currentWorldType == WorldType.Endless)
        {
            _label.text = string.Format("x{0}", stars);
        }
    }
}
