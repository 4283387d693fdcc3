/*
 * Connects Unity IAP to PaymentManager through the PayImplement interface. PaymentManager
 * registers products with AddProduct or AddSubscribe, then InitPayment hands the builder to
 * UnityPurchasing.Initialize, which answers through OnInitialized or OnInitializeFailed. Purchase
 * starts a store purchase. ProcessPurchase validates the receipt and reports the result to
 * PaymentManager and the static verify callbacks. Subscription state is cached in DB under
 * Subscription_, SubscriptionLeftTime_ and SubscriptionFreeTrial_ keys plus the product id, which
 * CheckSubscribe, GetSubcribeLeftTime and IsFreeTrial read back. m_isRestore, set by the Apple
 * restore callback, sends the next ".vip" product processed to OnRestore instead of OnPurchased.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : IStoreListener, PayImplement
{
    /// <summary>
    /// Raised for each Google Play receipt that validates, with product id, purchase token and a
    /// fixed payload label.
    /// </summary>
    public static Action<string, string, string> verifySuccess;
    public static Action verifyFailed;

    /// <summary>
    /// Per-store-id product JSON from the Google Play extension, passed to SubscriptionManager for
    /// introductory-price details; it may be null or lack an id.
    /// </summary>
    private Dictionary<string, string> introductory_info_dict;

    private IStoreController controller;
    private IExtensionProvider extensions;
    private ConfigurationBuilder builder;

    /// <summary>
    /// True after an Apple restore reports success; cleared when the first ".vip" product is routed
    /// to OnRestore.
    /// </summary>
    private string m_subscriptionReceipt;
    private bool m_isRestore;

    public IAPManager()
    {
        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        PaymentManager.GetInstance().PayingMethod = PurchaseMethod.Unity_IAP;
    }

    /// <summary>
    /// Stores the controller and extensions, which IsInitialized requires, marks PaymentManager
    /// initialized, then rebuilds the cached subscription state for each purchasable product.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        PaymentManager.GetInstance().InitPaymentSDKResult = true;
        PaymentManager.GetInstance().OnInitSucceed();

        Debug.Log("Init succeed with " + controller.products.all.Length + " products");

        introductory_info_dict = extensions.GetExtension<IGooglePlayStoreExtensions>().GetProductJSONDictionary();
        
        foreach (Product item in controller.products.all) {
            if (item.availableToPurchase) {
                Debug.Log(string.Join (" - ",
                    new[] {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString,
                        item.transactionID,
                        item.receipt
                    }));

                // The cached flag and remaining time are removed first, so a subscription with no
                // receipt now reads as not subscribed; the free-trial key is left as is.
                DB.DeleteKey("Subscription_" + item.definition.id);
                DB.DeleteKey("SubscriptionLeftTime_" + item.definition.id);
                if (item.receipt != null && item.definition.type == ProductType.Subscription)
                {
                    // SubscriptionManager is built only for receipts that pass the check below;
                    // others are only logged.
                    if (checkIfProductIsAvailableForSubscriptionManager(item.receipt))
                    {
                        string intro_json = (introductory_info_dict == null || !introductory_info_dict.ContainsKey(item.definition.storeSpecificId)) ? null : introductory_info_dict[item.definition.storeSpecificId];
                        SubscriptionManager p = new SubscriptionManager(item, intro_json);
                        SubscriptionInfo info = p.getSubscriptionInfo();

                        DB.SetInt("Subscription_" + item.definition.id, 1);
                        // Remaining seconds until the next billing date, truncated to int.
                        DB.SetLong("SubscriptionLeftTime_" + item.definition.id, (int)info.getRemainingTime().TotalSeconds);
                        // Stores the library's free-trial result cast to int; IsFreeTrial treats 0
                        // as in trial.
                        DB.SetInt("SubscriptionFreeTrial_" + item.definition.id, (int)info.isFreeTrial());

                        Debug.Log("product id is: " + info.getProductId());
                        Debug.Log("purchase date is: " + info.getPurchaseDate());
                        Debug.Log("subscription next billing date is: " + info.getExpireDate());
                        Debug.Log("is subscribed? " + info.isSubscribed().ToString());
                        Debug.Log("is expired? " + info.isExpired().ToString());
                        Debug.Log("is cancelled? " + info.isCancelled());
                        Debug.Log("product is in free trial peroid? " + info.isFreeTrial());
                        Debug.Log("product is auto renewing? " + info.isAutoRenewing());
                        Debug.Log("subscription remaining valid time until next billing date is: " + info.getRemainingTime());
                        Debug.Log("is this product in introductory price period? " + info.isIntroductoryPricePeriod());
                        Debug.Log("the product introductory localized price is: " + info.getIntroductoryPrice());
                        Debug.Log("the product introductory price period is: " + info.getIntroductoryPricePeriod());
                        Debug.Log("the number of product introductory price period cycles is: " + info.getIntroductoryPricePeriodCycles());
                    }
                    else
                    {
                        Debug.Log("This product is not available for SubscriptionManager class, only products that are purchase by 1.19+ SDK can use this class.");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Apple only: refreshes the app receipt, validates it with only the Apple tangle, and passes
    /// each Apple receipt's expiration and cancellation dates to PaymentManager. The refresh
    /// failure callback does nothing.
    /// </summary>
    public void RenewSubscriptions()
    {
        extensions.GetExtension<IAppleExtensions>().RefreshAppReceipt(
            receiptData =>
            {
                Console.WriteLine(receiptData);
                var validator = new CrossPlatformValidator(null, AppleTangle.Data(), Application.identifier);
                var result = validator.Validate(receiptData);

                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);

                    AppleInAppPurchaseReceipt applePurchaseReceipt = productReceipt as AppleInAppPurchaseReceipt;
                    if (null != applePurchaseReceipt)
                    {
                        Debug.Log(applePurchaseReceipt.originalTransactionIdentifier);
                        Debug.Log(applePurchaseReceipt.subscriptionExpirationDate);
                        Debug.Log(applePurchaseReceipt.cancellationDate);
                        Debug.Log(applePurchaseReceipt.quantity);

                        // Only expiration dates whose year is past this cutoff are forwarded.
                        if (applePurchaseReceipt.subscriptionExpirationDate.Year > 2016)
                        {
                            PaymentManager.GetInstance().OnUpdateSubscriptionDate(applePurchaseReceipt.subscriptionExpirationDate, applePurchaseReceipt.cancellationDate);
                        }
                    }
                }
            },
            () =>
            {
            });
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Init failed, reason = " + error.ToString ());
    }

    /// <summary>
    /// Validates the receipt against both stores' tangles and this app's identifier; Validate
    /// throws IAPSecurityException for a bad receipt, which sends the purchase down the failure
    /// path.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        bool validPurchase = true;
        CrossPlatformValidator validator = new CrossPlatformValidator (GooglePlayTangle.Data (), AppleTangle.Data (), Application.identifier);

        try {
            Debug.Log("Receipt start valid" + e.purchasedProduct.receipt);
            IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid");

            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log (productReceipt.productID);
                Debug.Log (productReceipt.purchaseDate);
                Debug.Log (productReceipt.transactionID);

                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (null != google)
                {
                    // Only Google Play receipts raise verifySuccess; other stores' receipts are
                    // just logged.
                    if (verifySuccess != null)
                    {
                        verifySuccess(google.productID, google.purchaseToken, "developmentPayInfo");
                    }
                }
            }
        } catch (IAPSecurityException ex) {
            Debug.Log ("Invalid receipt");
            Debug.Log (ex.Message);
            validPurchase = false;
        }

        if (validPurchase) {
            Debug.Log("LandeTro IAP:"+ e.purchasedProduct.definition.id + " " + e.purchasedProduct.definition.type);

            // Product ids containing ".vip" are treated as subscriptions and their cached state is
            // refreshed before reporting.
            if(e.purchasedProduct.definition.id.Contains(".vip"))
            {
                Debug.Log("LandeTro IAP:Restore = " + m_isRestore);
                string intro_json = (introductory_info_dict == null || !introductory_info_dict.ContainsKey(e.purchasedProduct.definition.storeSpecificId)) ? null : introductory_info_dict[e.purchasedProduct.definition.storeSpecificId];
                SubscriptionManager p = new SubscriptionManager(e.purchasedProduct, intro_json);
                SubscriptionInfo info = p.getSubscriptionInfo();

                DB.SetInt("Subscription_" + e.purchasedProduct.definition.id, 1);
                DB.SetLong("SubscriptionLeftTime_" + e.purchasedProduct.definition.id, (int)info.getRemainingTime().TotalSeconds);
                DB.SetInt("SubscriptionFreeTrial_" + e.purchasedProduct.definition.id, (int)info.isFreeTrial());

                // After the first ".vip" product the flag is cleared, so any later product in the
                // same restore goes through OnPurchased.
                if (m_isRestore)
                {
                    Debug.Log("Restore Subscription:" + e.purchasedProduct.definition.id);

                    PaymentManager.GetInstance().OnRestore(e.purchasedProduct.definition.id, e.purchasedProduct.receipt);

                    m_isRestore = false;
                }
                else
                {
                    PaymentManager.GetInstance().OnPurchased(e.purchasedProduct.definition.id, e.purchasedProduct.receipt);
                }
            }
            else
            {
                PaymentManager.GetInstance().OnPurchased(e.purchasedProduct.definition.id, e.purchasedProduct.receipt);
            }
        }
        else {
            PaymentManager.GetInstance().OnPurchaseFailed(e.purchasedProduct.definition.id, string.Empty);

            if (verifyFailed != null)
            {
                verifyFailed();
            }
        }
        // Complete is returned on both paths, so the store finishes the transaction whether or not
        // validation passed.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// A user cancel only notifies PaymentManager; every other reason also raises verifyFailed.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("Purchase failed " + p.ToString ());
        if (p == PurchaseFailureReason.UserCancelled) {
            PaymentManager.GetInstance ().OnPurchaseCanceled ();
        }else
        {
            PaymentManager.GetInstance().OnPurchaseFailed(i.definition.id, string.Empty);

            if (verifyFailed != null)
            {
                verifyFailed();
            }
        }
    }

    /// <summary>
    /// True only after OnInitialized has run; Purchase and RestorePurchases check it.
    /// </summary>
    private bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    //Implement PayImplement
    string PayImplement.GetProductPrice(string productID)
    {
        return controller.products.WithID(productID).metadata.localizedPriceString;
    }

    /// <summary>
    /// The wait UI is hidden on Android and shown on every other platform.
    /// </summary>
    bool PayImplement.IsShowWaitUI()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Registers a consumable. This and AddSubscribe must run before InitPayment, because the
    /// builder is handed to Initialize there.
    /// </summary>
    void PayImplement.AddProduct(string productID)
    {
        builder.AddProduct(productID, ProductType.Consumable);
    }

    void PayImplement.InitPayment()
    {
        UnityPurchasing.Initialize (this, builder);
    }

    /// <summary>
    /// Reports InitSuccess whatever the actual initialization state.
    /// </summary>
    public PayImplementState GetInitState()
    {
        return PayImplementState.InitSuccess;
    }

    void PayImplement.RenewSubscriptions()
    {
        RenewSubscriptions();
    }

    /// <summary>
    /// The store call is asynchronous; the outcome arrives later through ProcessPurchase or
    /// OnPurchaseFailed. Unknown or unavailable products are only logged.
    /// </summary>
    void PayImplement.Purchase(string productId, PurchaseMethod payType, string sdkPayType)
    {
        if (IsInitialized())
        {
            Product product = controller.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                controller.InitiatePurchase(product, "developmentPayInfo");
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Restore runs only on iPhone and macOS players; restored products then come back through
    /// ProcessPurchase, which reads m_isRestore.
    /// </summary>
    void PayImplement.RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = extensions.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions(result =>
            {
                m_isRestore = result;
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void AddSubscribe(string productID)
    {
        builder.AddProduct(productID, ProductType.Subscription);
    }

    /// <summary>
    /// Reads the cache written by OnInitialized or ProcessPurchase; a missing key counts as not
    /// subscribed.
    /// </summary>
    public bool CheckSubscribe(string productID)
    {
        return DB.GetInt("Subscription_" + productID, 0) > 0;
    }

    /// <summary>
    /// Remaining time as of the last cache write, not counted down since then.
    /// </summary>
    public TimeSpan GetSubcribeLeftTime(string productId)
    {
        return TimeSpan.FromSeconds(DB.GetLong("SubscriptionLeftTime_" + productId, 0));
    }

    /// <summary>
    /// A missing key defaults to 1, which reads as not in free trial.
    /// </summary>
    public bool IsFreeTrial(string productId)
    {
        return DB.GetInt("SubscriptionFreeTrial_" + productId, 1) == 0;
    }

    /// <summary>
    /// Accepts Apple, Amazon and Mac receipts as they are. A Google Play receipt must contain
    /// Payload.json.developerPayload with is_free_trial and has_introductory_price_trial. Any other
    /// store, or a missing Store or Payload, returns false.
    /// </summary>
    private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
    {
        var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
        if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
        {
            Debug.Log("The product receipt does not contain enough information");
            return false;
        }

        var store = (string)receipt_wrapper["Store"];
        var payload = (string)receipt_wrapper["Payload"];

        if (payload != null)
        {
            switch (store)
            {
                case GooglePlay.Name:
                    {
                        var payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                        if (!payload_wrapper.ContainsKey("json"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'json' field is missing");
                            return false;
                        }

                        var original_json_payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payload_wrapper["json"]);
                        if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the 'developerPayload' field is missing");
                            return false;
                        }

                        var developerPayloadJSON = (string)original_json_payload_wrapper["developerPayload"];
                        var developerPayload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadJSON);
                        if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial") || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial"))
                        {
                            Debug.Log("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
                            return false;
                        }

                        return true;
                    }
                case AppleAppStore.Name:
                case AmazonApps.Name:
                case MacAppStore.Name:
                    {
                        return true;
                    }
                default:
                    return false;
            }
        }
        else
        {
            return false;
        }
    }
}
