// Stand-in for Prime31's GooglePurchase (plug-in not available here): one purchase of the billing stand-in.
namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState { Purchased }

        public string orderId;
        public string productId;
        public GooglePurchaseState purchaseState;
        public string originalJson;

        public override string ToString()
        {
            return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseState: {2}", productId, orderId, purchaseState);
        }
    }
}
