// A stand-in for Unity IAP (UnityEngine.Purchasing), written for this project; it is not Unity's code.
// A billing stand-in: it never charges and never grants anything by itself. Initialize answers OnInitialized at the
// start of the next frame with a store holding the configured products; every purchase answers OnPurchaseFailed
// (PaymentDeclined) at once. Only a test can make a purchase succeed, through ApprovePurchaseForTest.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown,
    }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata() { }
        public decimal localizedPrice { get { return 0.99m; } }
        public string localizedPriceString { get { return "0.99"; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        readonly Product[] items;
        internal ProductCollection(Product[] items) { this.items = items; }
        public Product[] all { get { return (Product[])items.Clone(); } }
        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id)
        {
            foreach (Product p in items) if (p.definition.id == id) return p;
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public abstract class UnityPurchasing
    {
        static IStoreListener storeListener;
        static StoreController storeController;

        /// <summary>At the start of the next frame: OnInitialized with a store holding the builder's products
        /// (OnInitializeFailed(NoProductsAvailable) if there are none).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null) throw new ArgumentNullException("listener");
            if (builder == null) throw new ArgumentNullException("builder");
            List<Product> products = new List<Product>();
            foreach (ProductDefinition d in builder.products) products.Add(new Product(d));
            StoreController controller = new StoreController(listener, new ProductCollection(products.ToArray()));
            Engine.Post(() =>
            {
                if (products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                storeListener = listener;
                storeController = controller;
                listener.OnInitialized(controller, new ExtensionProvider());
            });
        }

        /// <summary>
        /// FOR TESTS ONLY, not a Unity IAP API: the store approves (as if paid) a purchase of that product, so the
        /// initialized listener's ProcessPurchase runs for it. The game and the example never call this: to them every
        /// purchase fails unpaid. Throws if the store is not initialized or the product is unknown.
        /// </summary>
        public static void ApprovePurchaseForTest(string productId)
        {
            if (storeListener == null) throw new InvalidOperationException("UnityPurchasing is not initialized");
            Product product = storeController.products.WithID(productId);
            if (product == null) throw new ArgumentException("Unknown product: " + productId);
            storeListener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        internal static void ResetState() { storeListener = null; storeController = null; }

        sealed class StoreController : IStoreController
        {
            readonly IStoreListener listener;
            readonly ProductCollection collection;
            internal StoreController(IStoreListener listener, ProductCollection collection) { this.listener = listener; this.collection = collection; }
            public ProductCollection products { get { return collection; } }

            /// <summary>Always unpaid: OnPurchaseFailed at once.</summary>
            public void InitiatePurchase(Product product)
            {
                bool known = product != null && collection.WithID(product.definition.id) != null;
                listener.OnPurchaseFailed(product, known ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable);
            }
        }

        sealed class ExtensionProvider : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
            /// <summary>Nothing to restore: answers false at once.</summary>
            public void RestoreTransactions(Action<bool> callback) { if (callback != null) callback(false); }
        }
    }
}
