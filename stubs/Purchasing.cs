// Stand-in for the engine's in-app purchasing package (UnityEngine.Purchasing): an unpaid store.
// A purchase fails unless a test's own call to SetOwned has made the product owned; then a
// purchase or a restore runs ProcessPurchase for it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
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
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> Owned = new HashSet<string>();

        /// <summary>For tests only: whether the account owns this product.</summary>
        public static void SetOwned(string productId, bool owned)
        {
            if (owned) Owned.Add(productId);
            else Owned.Remove(productId);
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = builder.products };
            // OnInitialized runs at once here, inside Initialize, with the store as both
            // controller and extension provider. Unity IAP initializes asynchronously and calls
            // back later.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            public void InitiatePurchase(Product product)
            {
                if (Owned.Contains(product.definition.id))
                {
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    return;
                }
                Debug.Log("Store: purchase of " + product.definition.id + " failed: unpaid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (var product in products.all.Where(p => Owned.Contains(p.definition.id)))
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                // The callback always gets true here, after ProcessPurchase has run for each owned
                // product; Unity IAP passes whether the restore succeeded.
                callback(true);
            }
        }
    }
}
