// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that always answers unpaid. Every purchase fails, unless a test
// itself sets FakeStore.NextPurchaseSucceeds (false by default, never set by the game) to let the next one go to ProcessPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class FakeStore
    {
        public static bool NextPurchaseSucceeds = false;
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    public class ProductDefinition
    {
        public string id;

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
        public string transactionID;
        public string receipt;

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        private List<Product> all = new List<Product>();

        public ProductCollection(List<Product> all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        private static StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        public List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The product type is dropped, so every product is treated alike, while Unity IAP
            // keeps the type in its product definition.
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized runs at once, before Initialize returns, and OnInitializeFailed is
            // never called. In Unity IAP initialization ends later, asynchronously, and can fail.
            FakeStoreController controller = new FakeStoreController(listener, builder.products);
            listener.OnInitialized(controller, controller);
        }
    }

    internal class FakeStoreController : IStoreController, IExtensionProvider
    {
        private IStoreListener listener;
        private ProductCollection collection;
        private int transactionCount;

        public FakeStoreController(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            collection = new ProductCollection(definitions.ConvertAll(d => new Product(d)));
        }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(Product product)
        {
            if (!FakeStore.NextPurchaseSucceeds)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            FakeStore.NextPurchaseSucceeds = false;

            transactionCount++;
            product.transactionID = "fake-transaction-" + transactionCount;
            product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
            // The result ProcessPurchase returns is dropped, so a Pending answer is not held for a
            // later confirmation as Unity IAP holds it.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
