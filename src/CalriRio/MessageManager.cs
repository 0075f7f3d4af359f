using UnityEngine;
using System.Collections.Generic;

namespace CalriRio
{
	public static class MessageManager
	{
		// pending message, to account for the missing UI base
		// for instance created when loading game from first scene
		private static Message _peningMessage;

		// messages waiting for a scheduled retry, in the order they were shown
		private static readonly Queue<Message> _retryMessages = new Queue<Message>();

		public static event UnityEngine.Events.UnityAction<Message> shownEvent;
		public static event UnityEngine.Events.UnityAction cancelLastMessageEvent;

		/// <summary>
		/// Without a UIMessage instance, the message is parked and retried after 1 s of real time,
		/// again on each retry until an instance exists. With no subscriber, or showOnEnableOnly
		/// set, it is parked with no retry scheduled here.
		/// </summary>
		public static void Show (Message message)
		{
			// if UI is not present, try to see this message shown on next call
			if (!UIMessage.instanceExists)
			{
				_peningMessage = message;
				_retryMessages.Enqueue(message);

				// try a callback after live UI base is created
				TimeManager.InvokeRealtime(ShowPendingMessage, 1);
				return;
			}
			// if message should be shown only after honorary UI transition has taken place, set this
			if (shownEvent == null || message.showOnEnableOnly)
			{
				_peningMessage = message;
			}
			else
			{
				shownEvent(message);
			}
		}

		private static void ShowPendingMessage ()
		{
			if (_retryMessages.Count > 0)
			{
				Show(_retryMessages.Dequeue());
			}
		}

		public static void CancelLastMessage ()
		{
			if (cancelLastMessageEvent != null)
			{
				cancelLastMessageEvent();
			}
		}
	}
}
