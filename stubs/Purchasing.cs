// Stand-in for the purchasing service: it answers on a later frame, and every purchase is declined
// unless a test's own call sets paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { UserCancelled }
    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class ProductCollection
    {
        internal List<Product> all = new();

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
    }

    public class PurchaseEventArgs { }

    public class IDs : Dictionary<string, string> { }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new();
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection products = new();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new();
        /// <summary>
        /// The type and store IDs are dropped here; Unity keeps them in the product's definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public class StoreID
    {
        public string store, id;
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public List<StoreID> allStoreIDs = new();
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> allProducts = new();

        public static ProductCatalog LoadDefaultCatalog() => Resources.Load<ProductCatalog>("IAPProductCatalog");
    }

    public static class UnityPurchasing
    {
        public static bool paid;

        /// <summary>
        /// OnInitialized gets null extensions here, where Unity passes a provider.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            Engine.Later(() => listener.OnInitialized(new Controller { listener = listener, products = builder.products }, null));

        class Controller : IStoreController
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(Product product) => Engine.Later(() =>
            {
                // The purchase arguments carry no product here, unlike Unity's, which name the
                // bought product.
                if (paid) listener.ProcessPurchase(new PurchaseEventArgs());
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            });
        }
    }
}
