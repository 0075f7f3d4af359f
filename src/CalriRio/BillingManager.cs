/*
 * Wraps Google Play in-app billing through the Prime31 plugin as a singleton. Awake initialises
 * billing and subscribes to the plugin's events; a billing-supported report triggers a
 * product-data request, and the returned products fill a static dictionary and set isAvailable.
 * Purchase records the product and its callbacks in static fields before checking availability and
 * a two-second cooldown, so a purchase refused while billing is down can be replayed by
 * RetryPurchase once product data arrives. Success and failure events from the plugin call the
 * stored callbacks. Price, title and currency helpers read the dictionary, falling back to
 * ShopDatabase costs and fixed conversion rules when a product is not loaded.
 */
using System;
using System.Collections.Generic;
using CalriRio;
using UnityEngine;
using UnityEngine.Events;
using Prime31;

namespace CalriRio
{
	/// <summary>
	/// https://github.com/prime31/P31UnityPlugins/wiki/Cross-Platform-IAP-(GoogleIAB&amp;StoreKit)
	/// https://github.com/prime31/P31UnityPlugins/wiki/Google-In-App-Billing
	/// </summary>
	public class BillingManager : Singleton<BillingManager>
    {
        #region Public Event

        /// <summary>
        /// Raised from the inventory query that RestorePurchases starts, and carries only the first
        /// purchase's product id.
        /// </summary>
        public static event UnityAction<string> purchaseRestoredEvent;

        /// <summary>
        /// Raised each time a non-null product list has been merged into the dictionary, before
        /// isAvailable is updated, so handlers still see the previous availability.
        /// </summary>
        public static event UnityAction productDataReceivedEvent;

        public static event UnityAction<string> promotedIAPTriggeredEvent;

        #endregion

        #region Constant

        /// <summary>
        /// Minimum gap between accepted purchase attempts, measured against Time.unscaledTime so
        /// pausing or slowing game time does not shorten or stretch it.
        /// </summary>
        private const float MIN_TRANSACTION_INTERVAL = 2f; // seconds

        #endregion

        #region Settings

        /// <summary>
        /// Ids requested for product data and queried by RestorePurchases; the same array is passed
        /// as both id arguments of IAP.requestProductData.
        /// </summary>
        [SerializeField] private string[] _productIds;
        /// <summary>
        /// When this product is loaded, its store currency code and price drive
        /// USDToLocalizedCurrency.
        /// </summary>
        [Tooltip("Used to scale in convert usd to local currency")]
        [SerializeField] private string _tier1productId;

		/// <summary>
		/// When set, Purchase sends the fixed test product id instead of the requested one, while
		/// the stored callbacks still run on whatever the plugin reports.
		/// </summary>
		[SerializeField] private bool _testMode;

		[SerializeField] private bool _debugMode;

        [SerializeField] private string _licenceKeyAndroid = "YOUR_ANDROID_LICENCE_KEY";

        #endregion

        #region Runtime Properties

		/// <summary>
		/// One pending purchase is shared by all callers, and each Purchase call replaces the
		/// callbacks; a promoted purchase leaves the id untouched so RetryPurchase will not replay
		/// it.
		/// </summary>
		private static string _purchaseProductId;
	    private static UnityAction _purchaseSucceedAction;
	    private static UnityAction _purchaseFailedAction;

        /// <summary>
        /// Becomes true once a product request returns a non-empty list; CheckCanBuy refuses every
        /// purchase while it is false.
        /// </summary>
        public static bool isAvailable { get; private set; }

        /// <summary>
        /// Set in Start so that pause callbacks arriving before the first frame do not trigger a
        /// retry.
        /// </summary>
        private bool _isStarted = false;

	    #endregion

		/// <summary>
		/// Initialises billing first, then hooks the plugin events that carry the rest of the flow:
		/// billing supported, inventory results, purchase success and purchase failure.
		/// </summary>
		protected override void Awake()
		{
		    if (_debugMode) Debug.Log("BillingManager:Awake()");

            base.Awake();

			Init();

            GoogleIABManager.billingSupportedEvent += OnBillingSupported;
            GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
            GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceed;
            GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
        }

        private void Start()
        {
            _isStarted = true;
        }

        /// <summary>
        /// On resume, billing that never became available is initialised again, which can restart
        /// the product-data request chain.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (!paused && _isStarted && !isAvailable)
            {
                TryAuthentication();
            }
        }

        private void Init()
        {
            // Init
            GoogleIAB.init(_licenceKeyAndroid);
        }

        /// <summary>
        /// Products already stored are not overwritten, so repeated requests keep the first entry
        /// for each id. RetryPurchase runs even when the list is null, and then fails a pending
        /// purchase if billing is still unavailable.
        /// </summary>
        private void RequestProductData()
        {
            IAP.requestProductData(_productIds, _productIds, productsList =>
            {
                if (productsList != null)
                {
                    if (_debugMode)
                    {
                        Debug.Log("BillingManager:RequestProductData - productsList.Count=" + productsList.Count);

                        productsList.Log();
                    }

                    foreach (var iapProduct in productsList)
                    {
                        if (!_productsDict.ContainsKey(iapProduct.productId)) _productsDict.Add(iapProduct.productId, iapProduct);
                    }

                    if (productDataReceivedEvent != null) productDataReceivedEvent();

                    isAvailable = productsList != null && productsList.Count > 0;
                }

				RetryPurchase();
            });
        }

        #region Purchase Functions

		/// <summary>
		/// Check if is in cool down time, and other billing situations
		/// </summary>
		/// <returns></returns>
		private static bool CheckCanBuy()
		{
			// Availability is checked first, so an attempt refused because billing is down never
			// reads the cooldown property and so does not record a transaction time.
			if (!isAvailable)
			{
				Debug.Log("BillingManager:CheckCanBuy - Billing not availale, cancel transaction.");

				return false;
			}

			if (_isWithinMinTransactionInterval)
			{
				Debug.Log("BillingManager:CheckCanBuy - Transaction requests are too close in between! This can be caused by double clicking a buy button, or hack.");

				return false;
			}

			return true;
		}

		/// <summary>
		/// Starts one interval in the past so the first attempt passes: at unscaledTime 0, 0 - (-2)
		/// = 2, which is not below 2.
		/// </summary>
		private static float _lastTransactionTime = -MIN_TRANSACTION_INTERVAL;
	    /// <summary>
	    /// Reading this property has a side effect: once the interval has passed it records the
	    /// current time, starting a new cooldown. Example: attempts at 10.0 and 11.5 differ by 1.5,
	    /// which is below 2, so the second is refused and the recorded time stays 10.0; an attempt
	    /// at 12.0 is accepted.
	    /// </summary>
	    private static bool _isWithinMinTransactionInterval
	    {
		    get
		    {
			    var result = Time.unscaledTime - _lastTransactionTime < MIN_TRANSACTION_INTERVAL;

				if (!result) _lastTransactionTime = Time.unscaledTime;

				return result;
		    }
	    }

	    /// <summary>
	    /// Product and callbacks are stored before any check so a refused call can be replayed
	    /// later; when billing is unavailable it also restarts initialisation and reports failure
	    /// at once.
	    /// </summary>
	    public static void Purchase(string productId, UnityAction succeedAction, UnityAction failedAction = null, bool isPromotedIAP = false)
	    {
			if(Singleton<BillingManager>.s_InstanceExists && Singleton<BillingManager>.s_Instance._debugMode) Debug.LogFormat("BillingManager:Purchase({0}) - isAvailable={1}", productId, isAvailable);

			if (!isPromotedIAP) _purchaseProductId = productId;
			_purchaseSucceedAction = succeedAction;
			_purchaseFailedAction = failedAction;

			// A refused call runs failedAction immediately, and the same stored callbacks can run
			// again if RetryPurchase later replays the stored product.
			if(!CheckCanBuy())
			{
				if (!isAvailable) TryAuthentication();
				if (failedAction != null) failedAction();

				return;
			}

			if (Singleton<BillingManager>.s_InstanceExists && Singleton<BillingManager>.s_Instance._testMode) productId = "android.test.purchased";

			GoogleIAB.purchaseProduct(productId, "consume");

		}

		/// <summary>
		/// Check if has retry purchase and retry.
		/// </summary>
	    private static void RetryPurchase()
	    {
		    // Only purchases made without isPromotedIAP leave an id here. With billing available,
		    // the replay passes through Purchase's checks again, cooldown included; otherwise only
		    // the failure callback runs.
		    if (string.IsNullOrEmpty(_purchaseProductId)) return;

		    if (isAvailable)
		    {
			    Purchase(_purchaseProductId, _purchaseSucceedAction, _purchaseFailedAction);
		    }
		    else
		    {
			    if (_purchaseFailedAction != null) _purchaseFailedAction();
		    }
	    }

	    /// <summary>
	    /// Re-runs GoogleIAB.init on the live instance and does nothing when no instance exists.
	    /// </summary>
	    public static void TryAuthentication()
	    {
			if (Singleton<BillingManager>.s_InstanceExists &&  Singleton<BillingManager>.s_Instance._debugMode) Debug.Log("BillingManager:TryAuthentication");
			if (Singleton<BillingManager>.s_InstanceExists) Singleton<BillingManager>.s_Instance.Init();
	    }

		/// <summary>
		/// Queries the store again: a purchase it still holds comes back through purchaseRestoredEvent.
		/// </summary>
	    public static void RestorePurchases()
	    {
			if (Singleton<BillingManager>.s_InstanceExists) GoogleIAB.queryInventory(Singleton<BillingManager>.s_Instance._productIds);
	    }

        #region Store Events
        private void OnBillingSupported()
        {
            if (_debugMode) Debug.Log("BillingManager:OnBillingSupported()");

	        RequestProductData();
        }

        /// <summary>
        /// Only the first purchase in the list is reported, and only when something subscribes; an
        /// empty list raises nothing.
        /// </summary>
        private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
	        if (_debugMode)
	        {
		        Debug.LogFormat("BillingManager:QueryInventorySucceededEvent - purchases.Count:{0}",
			        purchases.Count);

		        purchases.Log();
	        }

            if (purchaseRestoredEvent != null)
            {
                foreach (var purchase in purchases)
                {
                    purchaseRestoredEvent(purchase.productId);

	                //Notes: only restore the first one in the list.
	                break;
                }
            }
        }

	    /// <summary>
	    /// The success callback runs before analytics is sent. The reported price comes from
	    /// GetProductPrice for the purchased id, which is zero when the id is neither loaded nor in
	    /// ShopDatabase.
	    /// </summary>
	    private void OnPurchaseSucceed(GooglePurchase gp)
	    {
		    if (_purchaseSucceedAction != null) _purchaseSucceedAction();

		    if (_debugMode) gp.Log();

		    GameAnalyticsManager.IAPTransaction("store", (float) GetProductPrice(gp.productId), gp.productId, null, gp.originalJson);
	    }

	    /// <summary>
	    /// Static, so it needs no instance; it logs and then runs the stored failure callback.
	    /// </summary>
	    private static void OnPurchaseFailed(string message, int response)
	    {
		    Debug.LogFormat("BillingManager:OnPurchaseFailed({0},{1})", message, response);

		    if (_purchaseFailedAction != null) _purchaseFailedAction();
	    }
        #endregion

        #endregion

        #region Product Data Functions

        /// <summary>
        /// Static store of loaded products keyed by product id, filled only by RequestProductData
        /// and read by all the lookup helpers below.
        /// </summary>
        private static Dictionary<string, IAPProduct> _productsDict = new Dictionary<string, IAPProduct>();

        public static bool HasProduct(string productId)
        {
            return _productsDict.ContainsKey(productId);
        }

        /// <summary>
        /// Name String: with currency type, ex: "$12.99"
        /// </summary>
        public static string GetProductPriceString(string productId, string defaultString = "")
        {
			// Lookup order is the store price string if loaded, then the ShopDatabase cost
			// converted by USDToLocalizedCurrencyString, then defaultString.
			if (string.IsNullOrEmpty(productId)) return defaultString;

            if (_productsDict.ContainsKey(productId))
            {
                return _productsDict[productId].price;
            }

            ShopData shopData = ShopDatabase.GetDataByProductId(productId);

            if (shopData != null) return USDToLocalizedCurrencyString(shopData.cost.floatAmount);

			Debug.LogFormat("BillingManager:GetProductPriceString - Product ID not found: {0}", productId);

			return defaultString;
		}

        /// <summary>
        /// Name String: with currency type, ex: "$12.99"
        /// </summary>
        public static string GetProductMultipliedPriceString(string productId, float multiplier)
        {
            // Only loaded products are formatted: the currency code, a space, then price times
            // multiplier to two decimals, so code USD with price 1.99 and multiplier 2 gives "USD
            // 3.98".
            if (string.IsNullOrEmpty(productId)) return string.Empty;

            if (_productsDict.ContainsKey(productId))
            {
                return string.Format("{0} {1:0.00}", _productsDict[productId].currencyCode, GetProductMultipliedPrice(productId, multiplier));
            }

            Debug.LogFormat("BillingManager:GetProductMultipliedPriceString - Product ID not found: {0}", productId);

            return string.Empty;
        }

        /// <summary>
        /// Returns the loaded store price string parsed by StringUtils.ParseToDecimal, otherwise
        /// the ShopDatabase cost, otherwise defaultValue, which is zero unless given.
        /// </summary>
        public static decimal GetProductPrice(string productId, decimal defaultValue = new decimal())
        {
			if (string.IsNullOrEmpty(productId)) return defaultValue;

            if (_productsDict.ContainsKey(productId))
            {
                return StringUtils.ParseToDecimal(_productsDict[productId].price);
            }
            
            ShopData shopData = ShopDatabase.GetDataByProductId(productId);

            if (shopData != null) return (decimal) shopData.cost.floatAmount;
            
			Debug.LogFormat("BillingManager:GetProductPrice - Product ID not found: {0}", productId);

			return defaultValue;
		}

        /// <summary>
        /// No default is passed, so an id found nowhere multiplies zero and yields zero.
        /// </summary>
        public static decimal GetProductMultipliedPrice(string productId, float multiplier)
        {
            return GetProductPrice(productId) * (decimal)multiplier;
        }

        /// <summary>
        /// Unlike the other lookups, this one reads only loaded products and has no empty-id
        /// shortcut.
        /// </summary>
        public static string GetProductTitle(string productId)
        {
            if (_productsDict.ContainsKey(productId))
            {
                return _productsDict[productId].title;
            }

			Debug.LogFormat("BillingManager:GetProductTitle - Product ID not found: {0}", productId);

			return string.Empty;
		}

		public static string GetProductCurrencyCode(string productId)
        {
			if (string.IsNullOrEmpty(productId)) return string.Empty;

            if (_productsDict.ContainsKey(productId))
            {
                return _productsDict[productId].currencyCode;
            }

            Debug.LogFormat("BillingManager:GetProductCurrencyCode - Product ID not found: {0}", productId);

            return string.Empty;
        }

		/// <summary>
		/// Picks the label and conversion by current language only, not by store data; other
		/// languages get the amount unchanged with a USD label. Example: 9.99 under Simplified
		/// Chinese goes through USDToCNY's table and gives 68.
		/// </summary>
		public static string USDToLocalizedCurrencyString(float usdAmount)
		{
            switch (LocalizeUtils.currentLanguage)
            {
                case Language.ChineseSimplified:
                    return LocalizeUtils.LocalizeFormat("CNY ${0}", USDToCNY(usdAmount));
                case Language.ChineseTraditional:
                    return LocalizeUtils.LocalizeFormat("TWD ${0}", USDToTWD(usdAmount));
                default:
                    return LocalizeUtils.LocalizeFormat("USD ${0}", usdAmount);
			}
		}

        /// <summary>
        /// Prefers the tier-1 product's store data when billing is available. A CNY code uses the
        /// USDToCNY table; otherwise the amount is divided by 0.99 and multiplied by the tier-1
        /// store price, so 4.99 with a tier-1 price parsed as 1.09 gives about 5.49. A non-positive
        /// result, or missing tier-1 data, falls back to the language-based switch.
        /// </summary>
        public static float USDToLocalizedCurrency(float usdAmount)
        {
            if (BillingManager.isAvailable && Singleton<BillingManager>.s_InstanceExists && HasProduct(Singleton<BillingManager>.s_Instance._tier1productId))
            {
                string currencyCode = GetProductCurrencyCode(Singleton<BillingManager>.s_Instance._tier1productId);

                if (currencyCode == "CNY") return USDToCNY(usdAmount);

                float convertedValue = usdAmount / 0.99f * (float)GetProductPrice(Singleton<BillingManager>.s_Instance._tier1productId);

                if (convertedValue > 0) return convertedValue;
            }

            switch (LocalizeUtils.currentLanguage)
            {
                case Language.ChineseSimplified:
                    return USDToCNY(usdAmount);
                case Language.ChineseTraditional:
                    return USDToTWD(usdAmount);
                default:
                    return usdAmount;
            }
        }

        /// <summary>
        /// Exact table matches win, and any other amount is multiplied by 6 and rounded up, so 2.5
        /// gives 15. Keys are compared as exact floats, and the table is rebuilt on every call.
        /// </summary>
        public static int USDToCNY(float usdAmount)
        {
            Dictionary<float, int> costDict = new Dictionary<float, int>();
            costDict.Add(3.99f, 25);
            costDict.Add(5.99f, 40);
            costDict.Add(6.99f, 45);
            costDict.Add(7.99f, 50);
            costDict.Add(8.99f, 60);
            costDict.Add(9.99f, 68);
            costDict.Add(10.99f, 73);
            costDict.Add(11.99f, 78);
            costDict.Add(12.99f, 88);
            costDict.Add(13.99f, 93);
            costDict.Add(14.99f, 98);
            costDict.Add(19.99f, 128);
            costDict.Add(23.99f, 158);
            costDict.Add(24.99f, 163);
            costDict.Add(29.99f, 198);
            costDict.Add(39.99f, 258);
            costDict.Add(49.99f, 328);
            costDict.Add(59.99f, 388);

            if(costDict.ContainsKey(usdAmount)) return costDict[usdAmount];

            return Mathf.CeilToInt(usdAmount * 6f);
        }

        /// <summary>
        /// Multiplies by 30 and rounds up, returning a whole number as a float: 4.99 gives 149.7,
        /// then 150.
        /// </summary>
        public static float USDToTWD(float usdAmount)
        {
            return Mathf.CeilToInt(usdAmount * 30);
        }

        #endregion
    }
}
