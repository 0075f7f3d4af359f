// Stand-in for Prime31's Google In-App Billing plug-in (Play store not available here): every purchase answers unpaid.
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIAB
    {
        /// <summary>Billing is supported: the answer comes on a later frame through GoogleIABManager.billingSupportedEvent.</summary>
        public static void init(string publicKey)
        {
            P31Dispatcher.Later(GoogleIABManager.OnBillingSupported);
        }

        /// <summary>Nothing is paid here: the purchase fails on a later frame as cancelled by the user.</summary>
        public static void purchaseProduct(string sku, string developerPayload)
        {
            P31Dispatcher.Later(() => GoogleIABManager.OnPurchaseFailed("User cancelled (stand-in store: nothing is paid)", GoogleIABManager.BILLING_RESPONSE_RESULT_USER_CANCELED));
        }

        /// <summary>For tests only: answers the purchase of productId as paid, on a later frame.</summary>
        public static void TestCompletePurchase(string productId)
        {
            GooglePurchase purchase = new GooglePurchase { productId = productId, orderId = "test-" + productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
            purchase.originalJson = MiniJSON.jsonEncode(new Dictionary<string, object> { { "productId", productId }, { "orderId", purchase.orderId } });
            P31Dispatcher.Later(() => GoogleIABManager.OnPurchaseSucceeded(purchase));
        }
    }
}
