// Stand-in for Unity IAP (UnityEngine.Purchasing, .Extension, .Security) and its generated tangles (store not available here).
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
    public interface IStoreConfiguration { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IExtensionProvider { }
    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        readonly GooglePlayConfiguration google = new GooglePlayConfiguration();

        class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public void SetPublicKey(string key)
            {
                Console.WriteLine("[Store] Google Play public key set (" + key + ")");
            }
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration => (T)(object)google;
    }

    public class ProductDefinition(string id, ProductType type)
    {
        public string id { get; } = id;
        public ProductType type { get; } = type;
    }

    public class ProductMetadata(string localizedPriceString)
    {
        public string localizedPriceString { get; } = localizedPriceString;
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product WithID(string id) => list.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs(Product purchasedProduct)
    {
        public Product purchasedProduct { get; } = purchasedProduct;
    }

    public static class UnityPurchasing
    {
        static readonly string[] prices = { "$0.99", "$1.99", "$4.99", "$9.99" };
        static bool pays;
        static string paidAppId;

        /// <summary>Test-only: makes the store pay (or not) from now on; receipts carry <paramref name="appId"/>. Neither the game nor the host calls it.</summary>
        public static void PayForTesting(bool pay, string appId)
        {
            pays = pay;
            paidAppId = appId;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new ProductCollection();
            foreach (var d in builder.definitions)
            {
                products.list.Add(new Product(d, new ProductMetadata(prices[Math.Min(products.list.Count, prices.Length - 1)])));
            }
            Console.WriteLine("[Store] initialized with " + products.list.Count + " products");
            listener.OnInitialized(new Controller(listener, products), new Extensions());
        }

        class Extensions : IExtensionProvider { }

        class Controller(IStoreListener listener, ProductCollection products) : IStoreController
        {
            public ProductCollection products { get; } = products;

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                Console.WriteLine("[Store] purchase of " + productId + " asked");
                if (product == null)
                {
                    Console.WriteLine("[Store] unknown product");
                    listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                }
                else if (!pays)
                {
                    Console.WriteLine("[Store] not paid: PaymentDeclined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
                    {
                        { "Store", "GooglePlay" },
                        { "AppId", paidAppId },
                        { "ProductId", productId },
                        { "TransactionID", Guid.NewGuid().ToString("N") },
                        { "PurchaseDate", DateTime.UtcNow.ToString("o") }
                    });
                    Console.WriteLine("[Store] paid, receipt " + product.receipt);
                    Console.WriteLine("[Store] ProcessPurchase answered " + listener.ProcessPurchase(new PurchaseEventArgs(product)));
                }
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public class IAPSecurityException(string message) : Exception(message) { }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class CrossPlatformValidator
    {
        readonly string appId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            appId = appBundleId;
        }

        class Receipt : IPurchaseReceipt
        {
            public string productID { get; set; }
            public DateTime purchaseDate { get; set; }
            public string transactionID { get; set; }
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            Receipt r;
            string app;
            try
            {
                JsonElement root = JsonDocument.Parse(unityIAPReceipt).RootElement;
                app = root.GetProperty("AppId").GetString();
                r = new Receipt
                {
                    productID = root.GetProperty("ProductId").GetString(),
                    transactionID = root.GetProperty("TransactionID").GetString(),
                    purchaseDate = DateTime.Parse(root.GetProperty("PurchaseDate").GetString(), null, System.Globalization.DateTimeStyles.RoundtripKind)
                };
            }
            catch (Exception e)
            {
                Console.WriteLine("[Store] malformed receipt");
                throw new IAPSecurityException("Malformed receipt: " + e.Message);
            }
            if (app != appId || string.IsNullOrEmpty(r.productID) || string.IsNullOrEmpty(r.transactionID))
            {
                Console.WriteLine("[Store] receipt is not for " + appId);
                throw new IAPSecurityException("Receipt is not for " + appId);
            }
            Console.WriteLine("[Store] receipt valid for " + appId);
            return new IPurchaseReceipt[] { r };
        }
    }
}
