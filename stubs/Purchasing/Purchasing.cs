// Stand-in for the Unity IAP package (UnityEngine.Purchasing): a store that lists the products it is
// given and answers every purchase unpaid (OnPurchaseFailed, PaymentDeclined). Only a test's call to
// StandInStore.ApproveNextPurchaseForTest() lets the next single purchase go through to ProcessPurchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason
    {
        ExistingPurchasePending = 1, ProductUnavailable = 2,
        PaymentDeclined = 5
    }
    public enum InitializationFailureReason { NoProductsAvailable = 1 }

    /// <summary>Store-specific product identifiers (the stand-in store uses the general id).</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// This IDs has no Add method, unlike Unity IAP's, so an instance here is always empty.
        /// </summary>
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        /// <summary>
        /// Every product here starts available to purchase, while in Unity IAP the store sets
        /// availableToPurchase from what it retrieves.
        /// </summary>
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(Product[] products) { this.products = products; }

        public Product[] all { get { return products; } }

        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// Both modules are ignored here, while Unity IAP builds the configuration from the given
        /// modules.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        /// <summary>
        /// storeIDs is ignored here, unlike Unity IAP, which keeps them as store-specific
        /// identifiers; the store-specific id is always the general id.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, id, type));
            return this;
        }

        internal List<ProductDefinition> Definitions { get { return definitions; } }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers at once: OnInitialized with the builder's products (OnInitializeFailed if there are none).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Definitions.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new StandInStoreController(listener, builder.Definitions);
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>Test hooks of the stand-in store. Nothing else makes a purchase go through.</summary>
    public static class StandInStore
    {
        public const string PlaceholderPrice = "XXX 0.00";

        static bool approveNext;

        static StandInStore()
        {
            Engine.OnReset += () => approveNext = false;
        }

        /// <summary>For tests only: the next single InitiatePurchase is paid and reaches ProcessPurchase.</summary>
        public static void ApproveNextPurchaseForTest()
        {
            approveNext = true;
        }

        internal static bool TakeApproval()
        {
            bool approved = approveNext;
            approveNext = false;
            return approved;
        }
    }

    internal class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly ProductCollection collection;
        readonly HashSet<Product> pending = new HashSet<Product>();
        int transactions;

        internal StandInStoreController(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            collection = new ProductCollection(definitions.Select(d => new Product(d, new ProductMetadata
            {
                localizedPriceString = StandInStore.PlaceholderPrice,
                localizedTitle = d.id,
                localizedDescription = "Stand-in store product",
                isoCurrencyCode = "XXX",
                localizedPrice = 0m
            })).ToArray());
        }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(string productId)
        {
            Product product = collection.WithID(productId);
            if (product == null)
            {
                Debug.LogError("Purchasing: unknown product " + productId);
                return;
            }
            InitiatePurchase(product);
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogError("Purchasing: trying to purchase a null product");
                return;
            }
            if (!collection.all.Contains(product) || !product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (pending.Contains(product))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            if (!StandInStore.TakeApproval())
            {
                Debug.Log("Purchasing: stand-in store, purchase of " + product.definition.id + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            transactions++;
            product.transactionID = "StandInStore-" + transactions;
            product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"test\"}";
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                pending.Add(product);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            pending.Remove(product);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        /// <summary>Nothing was ever bought from this store: restoring answers false.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
