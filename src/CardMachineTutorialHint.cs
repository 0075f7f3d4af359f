/*
 * Completes the current tutorial on any frame where the card machine's card has been pulled down
 * to or below its pull-out limit.
 */
using UnityEngine;

public class CardMachineTutorialHint : TutorialHintController {
	private void Update() {
        if(UICardMachine.cardTF.localPosition.y <= UICardMachine.CARD_PULL_OUT_LIMIT) {
            // end tutorial
            TutorialManager.CallMethod(null, TutorialCall.Method.Complete);
        }
	}
}
