// Stand-in for Unity IAP's interfaces, enums and event types (UnityEngine.Purchasing).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP also has NonConsumable.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        Subscription
    }

    /// <summary>
    /// Empty here; Unity IAP defines reasons such as PurchasingUnavailable and NoProductsAvailable.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        UserCancelled,
        PaymentDeclined
    }

    /// <summary>
    /// Unity IAP also has Pending.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayStoreExtensions
    {
        Dictionary<string, string> GetProductJSONDictionary();
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    // Store names as they appear in a receipt's "Store" field.
    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class AmazonApps
    {
        public const string Name = "AmazonApps";
    }

    public class MacAppStore
    {
        public const string Name = "MacAppStore";
    }
}
