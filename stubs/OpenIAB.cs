// Stand-in for the OpenIAB in-app billing plug-in (namespace OnePF and OpenIABEventManager's events).
// There is no store here: billing is supported, nothing is owned and purchases fail, so the game
// stays unpaid. Only a test's own call (OpenIAB.MarkOwnedForTest) marks a SKU as owned. Every event
// fires at once, inside the call. Plain replacement so the game's scripts run here.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP }

    public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public static class OpenIAB_Android { public const string STORE_GOOGLE = "com.google.play"; }
    public static class OpenIAB_iOS { public const string STORE = "appstore"; }
    public static class OpenIAB_WP8 { public const string STORE = "wp8"; }

    public class Purchase
    {
        public string Sku;

        public Purchase(string sku) { Sku = sku; }

        public override string ToString() { return "Purchase(" + Sku + ")"; }
    }

    public class Inventory
    {
        List<Purchase> mPurchases = new List<Purchase>();

        public Inventory(IEnumerable<string> ownedSkus)
        {
            foreach (string sku in ownedSkus) mPurchases.Add(new Purchase(sku));
        }

        public List<Purchase> GetAllPurchases() { return new List<Purchase>(mPurchases); }
        public List<string> GetAllOwnedSkus() { return mPurchases.ConvertAll(p => p.Sku); }
    }

    public static class OpenIAB
    {
        public const int ErrorNoStore = 3;
        public const string ErrorNoStoreMessage = "The store is not available: the purchase was not made.";

        static HashSet<string> sOwned = new HashSet<string>();

        /// <summary>Test-only: the store answers as if the SKU had been bought.</summary>
        public static void MarkOwnedForTest(string sku) { sOwned.Add(sku); }

        /// <summary>Test-only: nothing is owned again.</summary>
        public static void ResetOwnedForTest() { sOwned.Clear(); }

        // No logging and no per-store SKU names here: there is one store, which knows the SKUs as they are.
        public static void enableDebugLogging(bool enabled) { }
        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options) { OpenIABEventManager.RaiseBillingSupported(); }

        public static void queryInventory() { OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(sOwned)); }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (sOwned.Contains(sku)) OpenIABEventManager.RaisePurchaseSucceeded(new Purchase(sku));
            else OpenIABEventManager.RaisePurchaseFailed(ErrorNoStore, ErrorNoStoreMessage);
        }

        public static void restoreTransactions()
        {
            foreach (string sku in new List<string>(sOwned)) OpenIABEventManager.RaiseTransactionRestored(sku);
        }
    }
}

/// <summary>The billing events; OpenIAB raises them.</summary>
public static class OpenIABEventManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<OnePF.Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<OnePF.Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;
    public static event Action<string> transactionRestoredEvent;

    internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
    internal static void RaiseQueryInventorySucceeded(OnePF.Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
    internal static void RaisePurchaseSucceeded(OnePF.Purchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
    internal static void RaisePurchaseFailed(int errorCode, string errorMessage) { purchaseFailedEvent?.Invoke(errorCode, errorMessage); }
    internal static void RaiseTransactionRestored(string sku) { transactionRestoredEvent?.Invoke(sku); }
}
