// Stand-in for Unity IAP (the subset PurchaseManager uses): a store that answers unpaid, so every purchase fails.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// Both modules are ignored here; in Unity IAP they choose and configure the store that the
        /// builder targets.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { definitions.Add(new ProductDefinition(id, type)); return this; }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
        public Product[] all { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        // Stand-in: ONLY tests set this (their own call). False: the store answers unpaid and every purchase fails.
        public static bool ApprovePurchasesForTests;

        /// <summary>
        /// Calls OnInitialized before returning and never calls OnInitializeFailed, whereas Unity
        /// IAP initializes asynchronously, calls back later and can report a failure.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new ProductCollection(builder.definitions.Select(d => new Product(d)).ToArray());
            listener.OnInitialized(new StoreController(listener, products), new Extensions());
        }

        private class Extensions : IExtensionProvider { }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null || !ApprovePurchasesForTests)
                {
                    PurchaseFailureReason reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
                    Debug.Log("[store] purchase of " + productId + " refused: " + reason);
                    listener.OnPurchaseFailed(product, reason);
                    return;
                }
                Debug.Log("[store] purchase of " + productId + " approved");
                // The PurchaseProcessingResult that ProcessPurchase returns is discarded; Unity
                // IAP uses it to finish the transaction or keep it pending.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
