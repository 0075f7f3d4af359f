// Stand-in for Prime31's Google In-App Billing plug-in (Play store not available here): every purchase answers unpaid.
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIAB
    {
        static readonly HashSet<string> s_TestPaid = new HashSet<string>();

        /// <summary>Billing is supported: the answer comes on a later frame through GoogleIABManager.billingSupportedEvent.</summary>
        public static void init(string publicKey)
        {
            P31Dispatcher.Later(GoogleIABManager.OnBillingSupported);
        }

        /// <summary>Nothing is paid here: on a later frame the purchase fails as cancelled by the user.</summary>
        public static void purchaseProduct(string sku, string developerPayload)
        {
            P31Dispatcher.Later(() =>
            {
                if (s_TestPaid.Remove(sku))
                {
                    GooglePurchase purchase = new GooglePurchase { productId = sku, orderId = "test-" + sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
                    purchase.originalJson = MiniJSON.jsonEncode(new Dictionary<string, object> { { "productId", sku }, { "orderId", purchase.orderId }, { "developerPayload", developerPayload } });
                    GoogleIABManager.OnPurchaseSucceeded(purchase);
                }
                else
                {
                    GoogleIABManager.OnPurchaseFailed("User cancelled (stand-in store: nothing is paid)", GoogleIABManager.BILLING_RESPONSE_RESULT_USER_CANCELED);
                }
            });
        }

        /// <summary>For tests only: the purchase of productId made this frame (or the next one made) is answered as paid.</summary>
        public static void TestCompletePurchase(string productId)
        {
            s_TestPaid.Add(productId);
        }
    }
}
