// Stand-in for NGUI's UIDragScrollView (NGUI not available here): marks a widget that drags its scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
