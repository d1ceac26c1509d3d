// Stand-in for Unity IAP (UnityEngine.Purchasing, .Extension, .Security) and its generated tangles (store not available here).
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined = 5 }

    public interface IExtensionProvider { }
    public interface IGooglePlayConfiguration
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
        internal readonly List<string> ids = new List<string>();
        readonly GooglePlayConfiguration google = new GooglePlayConfiguration();

        class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public void SetPublicKey(string key)
            {
                Console.WriteLine("[Store] Google Play public key set (" + key + ")");
            }
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            ids.Add(id);
            return this;
        }

        /// <summary>
        /// Returns the Google Play configuration whatever T is asked for, unlike Unity IAP, which
        /// returns the configuration for the store type requested.
        /// </summary>
        public T Configure<T>() => (T)(object)google;
    }

    public class ProductMetadata(string localizedPriceString)
    {
        public string localizedPriceString { get; } = localizedPriceString;
    }

    public class Product
    {
        internal readonly string id;

        internal Product(string id, ProductMetadata metadata)
        {
            this.id = id;
            this.metadata = metadata;
        }

        public ProductMetadata metadata { get; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product WithID(string id) => list.Find(p => p.id == id);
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

        /// <summary>
        /// This stub calls OnInitialized at once, before returning, and never OnInitializeFailed;
        /// real Unity IAP reaches the store later and can fail. Prices come from a fixed list in
        /// the order the products were added.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new ProductCollection();
            foreach (string id in builder.ids)
            {
                products.list.Add(new Product(id, new ProductMetadata(prices[products.list.Count])));
            }
            Console.WriteLine("[Store] initialized with " + products.list.Count + " products");
            listener.OnInitialized(new Controller(listener, products), null);
        }

        class Controller(IStoreListener listener, ProductCollection products) : IStoreController
        {
            public ProductCollection products { get; } = products;

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                Console.WriteLine("[Store] purchase of " + productId + " asked");
                if (!pays)
                {
                    Console.WriteLine("[Store] not paid: PaymentDeclined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    // This receipt is a plain JSON object built here, not the Unity IAP receipt
                    // format with Store, TransactionID and Payload.
                    product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
                    {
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

        /// <summary>
        /// Both key arguments are ignored in this stub: Validate only compares the receipt's AppId
        /// with the bundle id, whereas the real validator checks the store's signature.
        /// </summary>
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
            JsonElement root = JsonDocument.Parse(unityIAPReceipt).RootElement;
            if (root.GetProperty("AppId").GetString() != appId)
            {
                Console.WriteLine("[Store] receipt is not for " + appId);
                throw new IAPSecurityException("Receipt is not for " + appId);
            }
            Console.WriteLine("[Store] receipt valid for " + appId);
            return new IPurchaseReceipt[]
            {
                new Receipt
                {
                    productID = root.GetProperty("ProductId").GetString(),
                    transactionID = root.GetProperty("TransactionID").GetString(),
                    purchaseDate = DateTime.Parse(root.GetProperty("PurchaseDate").GetString(), null, System.Globalization.DateTimeStyles.RoundtripKind)
                }
            };
        }
    }
}
