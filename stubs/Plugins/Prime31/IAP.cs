// Stand-in for Prime31's cross-platform IAP wrapper (store not available here): the store lists the products asked for that are on its price list, and no purchases to restore.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class IAP
    {
        /// <summary>
        /// The store's price list (in USD), as its console holds it; a product not on it is not reported.
        /// </summary>
        static readonly Dictionary<string, string> s_Prices = new Dictionary<string, string>
        {
            { "com.dorsalio.3dtd.gems1", "$0.99" }, { "com.dorsalio.3dtd.gems2", "$4.99" }, { "com.dorsalio.3dtd.gems3", "$9.99" },
            { "com.dorsalio.3dtd.gems4", "$19.99" }, { "com.dorsalio.3dtd.gems5", "$49.99" }, { "com.dorsalio.3dtd.balloonpack", "$2.99" },
            { "com.dorsalio.3dtd.starterpack", "$4.99" }, { "com.dorsalio.3dtd.deluxepack", "$9.99" }, { "com.dorsalio.3dtd.ultimatepack", "$19.99" },
            { "com.dorsalio.3dtd.awesomepack", "$49.99" }, { "com.dorsalio.3dtd.subscribe", "$4.99" },
        };

        /// <summary>
        /// Answers on a later frame: the Android inventory query (no purchases, a sku per id asked
        /// that the store lists) through GoogleIABManager, then those products with their prices.
        /// </summary>
        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();
            List<IAPProduct> products = new List<IAPProduct>();
            foreach (string sku in androidSkus ?? new string[0])
            {
                string price;
                if (!s_Prices.TryGetValue(sku, out price)) continue;
                skus.Add(new GoogleSkuInfo { productId = sku, title = sku, price = price });
                products.Add(new IAPProduct { productId = sku, title = sku, price = price, currencyCode = "USD" });
            }
            P31Dispatcher.Later(() =>
            {
                GoogleIABManager.OnQueryInventorySucceeded(new List<GooglePurchase>(), skus);
                if (null != completionHandler) completionHandler(products);
            });
        }
    }

    public class IAPProduct
    {
        public string productId;
        public string title;
        public string price;
        public string currencyCode;

        public override string ToString()
        {
            return string.Format("<IAPProduct> productId: {0}, title: {1}, price: {2}, currencyCode: {3}", productId, title, price, currencyCode);
        }
    }
}
