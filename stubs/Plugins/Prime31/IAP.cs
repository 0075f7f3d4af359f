// Stand-in for Prime31's cross-platform IAP wrapper (store not available here): the store lists the products asked for, and no purchases to restore.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class IAP
    {
        /// <summary>
        /// Answers on a later frame: the Android inventory query (no purchases, a sku per id asked)
        /// through GoogleIABManager, then the products. The stand-in store knows no prices, so price
        /// and currencyCode are empty.
        /// </summary>
        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();
            List<IAPProduct> products = new List<IAPProduct>();
            foreach (string sku in androidSkus ?? new string[0])
            {
                skus.Add(new GoogleSkuInfo { productId = sku, title = sku, price = string.Empty });
                products.Add(new IAPProduct { productId = sku, title = sku, price = string.Empty, currencyCode = string.Empty });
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
