// Stand-in for NGUI's UIInput (NGUI not available here): an editable text field.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum KeyboardType
    {
        Default,
    }

    public KeyboardType keyboardType = KeyboardType.Default;

    [SerializeField] string mValue = "";

    /// <summary>
    /// The text typed; null becomes empty.
    /// </summary>
    public string value { get { return mValue; } set { mValue = value ?? ""; } }
}
