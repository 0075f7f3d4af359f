using UnityEngine;

/// <summary>
/// A row that a click selects or deselects, in a list that acts on the selected rows.
/// </summary>
public class UISelectableSlot : UISlot
{
    [SerializeField]
    protected GameObject _selectedGO;

    protected UIScrollSelectableSlots _scrollSelectableSlots;

    public bool isSelected { get; private set; }

    public void ToggleSelected(bool selected = true)
    {
        isSelected = selected;
        if (null != _selectedGO)
        {
            _selectedGO.SetActive(selected);
        }
    }

    /// <summary>
    /// NGUI sends OnClick to the clicked object.
    /// </summary>
    public void OnClick()
    {
        ToggleSelected(!isSelected);
    }
}
