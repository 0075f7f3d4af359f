/*
 * A click-completed tutorial step whose panel plays the hold animation.
 */
using UnityEngine;

public class TutorialOnHold : TutorialOnClick
{
	public override void SetTutorialPanel()
	{
		base.SetTutorialPanel ();
		tutorialPanel.SetHandAnimation ("HandHold");
	}
}
