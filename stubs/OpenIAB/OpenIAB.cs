// Stand-in for the OpenIAB billing plugin (namespace OnePF): the store on the device. Billing init answers
// supported; every purchase answers unpaid (purchaseFailedEvent) unless a test's own call marks that SKU paid
// (OpenIAB.MarkPaidForTest, one purchase per mark); queryInventory answers the paid, not yet consumed purchases
// and the mapped SKUs; consumeProduct and restoreTransactions work on those. Answers arrive on the next frame,
// as the plugin's do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING }

    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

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

    public class SkuDetails
    {
        public string Sku;
        public string Price;
        public override string ToString() { return "SkuDetails " + Sku + " " + Price; }
    }

    public class Purchase
    {
        public string Sku;
        public override string ToString() { return "Purchase " + Sku; }
    }

    public class Inventory
    {
        private readonly List<Purchase> purchases;
        private readonly List<SkuDetails> skus;

        public Inventory(List<Purchase> purchases, List<SkuDetails> skus)
        {
            this.purchases = purchases;
            this.skus = skus;
        }

        public List<Purchase> GetAllPurchases() { return purchases; }
        public List<SkuDetails> GetAllAvailableSkus() { return skus; }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action restoreSucceededEvent;
        public static event Action<string> restoreFailedEvent;
        public static event Action<string> transactionRestoredEvent;

        internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
        internal static void QueryInventorySucceeded(Inventory i) { queryInventorySucceededEvent?.Invoke(i); }
        internal static void QueryInventoryFailed(string msg) { queryInventoryFailedEvent?.Invoke(msg); }
        internal static void PurchaseSucceeded(Purchase p) { purchaseSucceededEvent?.Invoke(p); }
        internal static void PurchaseFailed(int code, string msg) { purchaseFailedEvent?.Invoke(code, msg); }
        internal static void ConsumeSucceeded(Purchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
        internal static void ConsumeFailed(string msg) { consumePurchaseFailedEvent?.Invoke(msg); }
        internal static void RestoreSucceeded() { restoreSucceededEvent?.Invoke(); }
        internal static void RestoreFailed(string msg) { restoreFailedEvent?.Invoke(msg); }
        internal static void TransactionRestored(string sku) { transactionRestoredEvent?.Invoke(sku); }
    }

    public static class OpenIAB
    {
        // The billing answer code the plugin passes with a purchase the user did not pay.
        public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

        private static readonly List<string> mapped = new List<string>();
        private static readonly List<string> paid = new List<string>();
        private static readonly List<Purchase> owned = new List<Purchase>();
        private static bool inited;

        /// <summary>Test-only: the store takes payment for the next purchase of this SKU.</summary>
        public static void MarkPaidForTest(string sku)
        {
            paid.Add(sku);
        }

        /// <summary>
        /// The store name and store SKU are ignored here, and only the SKU is recorded. The plugin
        /// maps the SKU to that store's own SKU.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
            if (!mapped.Contains(sku))
                mapped.Add(sku);
        }

        /// <summary>
        /// The options are ignored here, and billing is always reported as supported on the next
        /// frame. The plugin uses these options to find a store, and it can answer with
        /// billingNotSupportedEvent instead.
        /// </summary>
        public static void init(Options options)
        {
            inited = true;
            Engine.Post(OpenIABEventManager.BillingSupported);
        }

        /// <summary>
        /// The developer payload is ignored here and is not kept on the Purchase. The plugin passes
        /// it to the store with the purchase.
        /// </summary>
        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (inited && mapped.Contains(sku) && paid.Remove(sku))
            {
                Purchase purchase = new Purchase { Sku = sku };
                owned.Add(purchase);
                Engine.Post(() => OpenIABEventManager.PurchaseSucceeded(purchase));
            }
            else
            {
                Engine.Post(() => OpenIABEventManager.PurchaseFailed(BILLING_RESPONSE_RESULT_USER_CANCELED, "unpaid"));
            }
        }

        public static void queryInventory()
        {
            if (!inited)
            {
                Engine.Post(() => OpenIABEventManager.QueryInventoryFailed("billing not initialized"));
                return;
            }
            List<Purchase> purchases = new List<Purchase>(owned);
            List<SkuDetails> skus = mapped.ConvertAll(s => new SkuDetails { Sku = s, Price = "-" });
            Engine.Post(() => OpenIABEventManager.QueryInventorySucceeded(new Inventory(purchases, skus)));
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (owned.Remove(purchase))
                Engine.Post(() => OpenIABEventManager.ConsumeSucceeded(purchase));
            else
                Engine.Post(() => OpenIABEventManager.ConsumeFailed("not owned: " + purchase.Sku));
        }

        public static void restoreTransactions()
        {
            if (!inited)
            {
                Engine.Post(() => OpenIABEventManager.RestoreFailed("billing not initialized"));
                return;
            }
            List<Purchase> purchases = new List<Purchase>(owned);
            Engine.Post(() =>
            {
                foreach (Purchase p in purchases)
                    OpenIABEventManager.TransactionRestored(p.Sku);
                OpenIABEventManager.RestoreSucceeded();
            });
        }
    }
}
