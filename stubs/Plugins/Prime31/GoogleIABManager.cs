// Stand-in for Prime31's GoogleIABManager (plug-in not available here): the events the billing stand-in raises.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIABManager
    {
        public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

        public static event Action billingSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;

        internal static void OnBillingSupported()
        {
            if (null != billingSupportedEvent) billingSupportedEvent();
        }

        internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (null != queryInventorySucceededEvent) queryInventorySucceededEvent(purchases, skus);
        }

        internal static void OnPurchaseSucceeded(GooglePurchase purchase)
        {
            if (null != purchaseSucceededEvent) purchaseSucceededEvent(purchase);
        }

        internal static void OnPurchaseFailed(string message, int response)
        {
            if (null != purchaseFailedEvent) purchaseFailedEvent(message, response);
        }
    }
}
