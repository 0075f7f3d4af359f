// Stand-in for Unity Analytics standard events (service not available here): each event is written to the Debug log.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics.Experimental
{
    public enum AnalyticsResult { Ok }
    public enum AcquisitionType { Soft }
    public enum ShareType { Image = 2 }
    public enum SocialNetwork { Facebook = 1 }
    public enum StoreType { Soft, Premium }

    public static class AnalyticsEvent
    {
        static AnalyticsResult Send(string eventName, IDictionary<string, object> eventData, params object[] pairs)
        {
            StringBuilder sb = new StringBuilder("Analytics event: ").Append(eventName);
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                if (null != pairs[i + 1]) { sb.Append(' ').Append(pairs[i]).Append('=').Append(pairs[i + 1]); }
            }
            if (null != eventData)
            {
                foreach (KeyValuePair<string, object> pair in eventData) { sb.Append(' ').Append(pair.Key).Append('=').Append(pair.Value); }
            }
            Debug.Log(sb.ToString());
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null) { return Send(eventName, eventData); }

        public static AnalyticsResult FirstInteraction(string actionId = null, IDictionary<string, object> eventData = null) { return Send("first_interaction", eventData, "action_id", actionId); }

        public static AnalyticsResult TutorialStart(string tutorialId = null, IDictionary<string, object> eventData = null) { return Send("tutorial_start", eventData, "tutorial_id", tutorialId); }

        public static AnalyticsResult TutorialStep(int stepIndex, string tutorialId = null, IDictionary<string, object> eventData = null) { return Send("tutorial_step", eventData, "step_index", stepIndex, "tutorial_id", tutorialId); }

        public static AnalyticsResult TutorialComplete(string tutorialId = null, IDictionary<string, object> eventData = null) { return Send("tutorial_complete", eventData, "tutorial_id", tutorialId); }

        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) { return Send("level_start", eventData, "level_name", levelName); }

        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null) { return Send("level_complete", eventData, "level_name", levelName); }

        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null) { return Send("level_fail", eventData, "level_name", levelName); }

        public static AnalyticsResult StoreItemClick(StoreType storeType, string itemId, string itemName = null, IDictionary<string, object> eventData = null)
        {
            return Send("store_item_click", eventData, "type", storeType, "item_id", itemId, "item_name", itemName);
        }

        public static AnalyticsResult IAPTransaction(string transactionContext, float price, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
        {
            return Send("iap_transaction", eventData, "transaction_context", transactionContext, "price", price, "item_id", itemId, "item_type", itemType, "level", level, "transaction_id", transactionId);
        }

        public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
        {
            return Send("item_acquired", eventData, "currency_type", currencyType, "transaction_context", transactionContext, "amount", amount, "item_id", itemId, "item_type", itemType, "level", level, "transaction_id", transactionId);
        }

        public static AnalyticsResult ItemSpent(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null)
        {
            return Send("item_spent", eventData, "currency_type", currencyType, "transaction_context", transactionContext, "amount", amount, "item_id", itemId, "item_type", itemType, "level", level, "transaction_id", transactionId);
        }

        public static AnalyticsResult SocialShare(ShareType shareType, SocialNetwork socialNetwork, string senderId = null, string recipientId = null, IDictionary<string, object> eventData = null)
        {
            return Send("social_share", eventData, "share_type", shareType, "social_network", socialNetwork, "sender_id", senderId, "recipient_id", recipientId);
        }

        public static AnalyticsResult AdStart(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
        {
            return Send("ad_start", eventData, "rewarded", rewarded, "network", network, "placement_id", placementId);
        }

        public static AnalyticsResult PushNotificationClick(string message_id, IDictionary<string, object> eventData = null) { return Send("push_notification_click", eventData, "message_id", message_id); }
    }
}
