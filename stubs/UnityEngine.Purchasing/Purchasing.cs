// Stand-in for Unity's in-app purchasing (UnityEngine.Purchasing) and the app store behind it: the
// members that PurshaseManager uses, with a store that answers at once. It answers unpaid: a purchase
// is declined and nothing is owned. StandInStore is this stand-in's own; only a test's own call may
// set it to approve.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        /// <summary>
        /// Only Complete here; Unity also has Pending.
        /// </summary>
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public interface IPurchasingModule
    {
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }

        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_Products = new List<Product>();

        public Product WithID(string id)
        {
            return m_Products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener);
            foreach (ProductDefinition definition in builder.m_Products)
            {
                Product product = new Product(definition);
                product.hasReceipt = StandInStore.Owned.Contains(definition.id);
                store.products.m_Products.Add(product);
            }

            // Calls OnInitialized at once, inside Initialize, and never reports a failure; Unity
            // initialises asynchronously and later calls OnInitialized or OnInitializeFailed.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store: it declines every purchase unless a test sets Approves. What is bought for good
    /// stays in Owned, the store's record, from one launch to the next within the process.
    /// </summary>
    public class StandInStore : IStoreController, IExtensionProvider
    {
        public static bool Approves;
        public static readonly HashSet<string> Owned = new HashSet<string>();
        private readonly IStoreListener m_Listener;

        internal StandInStore(IStoreListener listener)
        {
            m_Listener = listener;
            products = new ProductCollection();
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (!Approves)
            {
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            product.hasReceipt = true;
            if (product.definition.type == ProductType.NonConsumable)
                Owned.Add(productId);

            // Answers within InitiatePurchase and ignores the result that ProcessPurchase returns;
            // in Unity the purchase completes asynchronously, and a Pending result keeps the
            // transaction open.
            m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
