/*
 * Animates a UIWidget's height between from and to as an NGUI tweener, then asks the nearest
 * parent UITableCustom to reposition after each step. If no table is found, updateTable is
 * switched off until the next enable, so the search is not repeated every frame. Begin starts a
 * tween from the widget's current height. A duration of zero or less applies the final height at
 * once.
 */
using UnityEngine;

/// <summary>
/// Tween the widget's height.
/// </summary>
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/Tween/Tween Height Custom")]
public class TweenHeightCustom : UITweener {
	/// <summary>
	/// Cached after the first successful parent search.
	/// </summary>
	private UITableCustom mTable;
	private UIWidget mWidget;
	public bool updateTable = true;
	public int from = 100;
	public int to = 100;

	public UIWidget cachedWidget {
		get {
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return mWidget;
		}
	}

	[System.Obsolete("Use 'value' instead")]
	public int height { get { return this.value; } set { this.value = value; } }
	public int value { get { return cachedWidget.height; } set { cachedWidget.height = value; } }

	protected override void OnUpdate (float factor, bool isFinished) {
		// Linear blend: going from 100 to 200, a factor of 0.25 gives 125.
		value = Mathf.RoundToInt(from * (1f - factor) + to * factor);

		if (updateTable) {
			if (mTable == null) {
				mTable = NGUITools.FindInParents<UITableCustom>(gameObject);

				if (mTable == null) {
					updateTable = false;
					return;
				}
			}

			// The table lays itself out again with the new height.
			mTable.repositionNow = true;
		}
	}

	static public TweenHeightCustom Begin (UIWidget widget, float duration, int height) {
		TweenHeightCustom comp = UITweener.Begin<TweenHeightCustom>(widget.gameObject, duration);
		comp.from = widget.height;
		comp.to = height;

		if (duration <= 0f) {
			// Sampling at 1 sets the target height immediately, and disabling the tween keeps it
			// from running afterwards.
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public void OnEnable () {
		// Re-enabling retries the table search that a previous failure switched off.
		updateTable = true;
	}

	[ContextMenu("Set 'From' to current value")]
	override public void SetStartToCurrentValue () { from = value; }

	[ContextMenu("Set 'To' to current value")]
	override public void SetEndToCurrentValue () { to = value; }

	/// <summary>
	/// Editor menu items that copy values between the widget's current height and the from and to
	/// fields.
	/// </summary>
	[ContextMenu("Assume value of 'From'")]
	void SetCurrentValueToStart () { value = from; }

	[ContextMenu("Assume value of 'To'")]
	void SetCurrentValueToEnd () { value = to; }
}
