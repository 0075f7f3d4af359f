// Stand-in for Prime31's Google In-App Billing plug-in (Play store not available here): every purchase answers unpaid.
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIAB
    {
        static readonly HashSet<string> s_TestPaid = new HashSet<string>();
        static readonly List<string> s_TestHeld = new List<string>();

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

        /// <summary>The inventory query: on a later frame GoogleIABManager.queryInventorySucceededEvent lists the purchases held (none, unless a test said so) and no sku details.</summary>
        public static void queryInventory(string[] skus)
        {
            List<GooglePurchase> purchases = s_TestHeld.ConvertAll(sku => new GooglePurchase { productId = sku, orderId = "test-" + sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
            s_TestHeld.Clear();
            P31Dispatcher.Later(() => GoogleIABManager.OnQueryInventorySucceeded(purchases, new List<GoogleSkuInfo>()));
        }

        /// <summary>For tests only: the next inventory query lists productId as bought before, to restore.</summary>
        public static void TestHoldPurchase(string productId)
        {
            s_TestHeld.Add(productId);
        }

        /// <summary>For tests only: the purchase of productId made this frame (or the next one made) is answered as paid.</summary>
        public static void TestCompletePurchase(string productId)
        {
            s_TestPaid.Add(productId);
        }
    }
}
