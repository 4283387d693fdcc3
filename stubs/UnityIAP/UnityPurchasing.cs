// Stand-in for Unity IAP's UnityPurchasing and its store: answers unpaid unless a test says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // Calls OnInitialized at once with the builder's products: available, no receipt unless
        // StandIn.OwnSubscription marked one owned and it has not expired.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandIn.Listener = listener;
            StandIn.Products = new ProductCollection { all = builder.Products.Select(StandIn.MakeProduct).ToArray() };
            StandIn.Store store = new StandIn.Store();
            listener.OnInitialized(store, store);
        }

        // Test hooks and the stand-in store's records.
        public static class StandIn
        {
            public const string Signature = "stand-in-signature";

            private enum Outcome { Declined, Succeed, Cancel }

            private static Outcome s_next;
            private static DateTime? s_nextExpiry;
            private static bool s_nextFreeTrial;
            private static int s_orders;
            // Owned subscriptions: product id → (purchased, expires, free trial).
            private static readonly Dictionary<string, (DateTime, DateTime, bool)> s_owned = new Dictionary<string, (DateTime, DateTime, bool)>();

            internal static IStoreListener Listener;
            internal static ProductCollection Products;

            // The next InitiatePurchase is paid: ProcessPurchase gets a receipt. For a subscription
            // the receipt carries the given expiry (none: it expires at purchase) and free-trial
            // flag, and the subscription is owned from then on.
            public static void SucceedNextPurchase(DateTime? subscriptionExpiry = null, bool freeTrial = false)
            {
                s_next = Outcome.Succeed;
                s_nextExpiry = subscriptionExpiry;
                s_nextFreeTrial = freeTrial;
            }

            // The next InitiatePurchase is cancelled by the user.
            public static void CancelNextPurchase() { s_next = Outcome.Cancel; }

            // Marks a subscription owned; its receipt shows at the next Initialize (until it expires,
            // as Google Play lists only live subscriptions) and at a restore.
            public static void OwnSubscription(string productId, DateTime expiry, bool freeTrial)
            {
                s_owned[productId] = (DateTime.UtcNow, expiry, freeTrial);
            }

            public static void Reset()
            {
                s_next = Outcome.Declined;
                s_owned.Clear();
            }

            internal static Product MakeProduct(ProductDefinition definition)
            {
                Product product = new Product { definition = definition, availableToPurchase = true };
                if (s_owned.TryGetValue(definition.id, out var owned) && owned.Item2 > DateTime.UtcNow)
                    GiveReceipt(product, string.Empty, owned.Item1, owned.Item2, owned.Item3);
                return product;
            }

            // A unified receipt as Unity IAP builds it for Google Play: Payload holds the purchase
            // json and its signature; the json's developerPayload holds the free-trial flags, and a
            // subscription's json has expiryTimeMillis and autoRenewing.
            private static void GiveReceipt(Product product, string payload, DateTime purchased, DateTime? expiry, bool freeTrial)
            {
                s_orders++;
                product.transactionID = "GPA.stand-in-" + s_orders;
                JObject developerPayload = new JObject
                {
                    { "developerPayload", payload },
                    { "is_free_trial", freeTrial },
                    { "has_introductory_price_trial", false }
                };
                JObject json = new JObject
                {
                    { "orderId", product.transactionID },
                    { "productId", product.definition.id },
                    { "purchaseTime", new DateTimeOffset(purchased).ToUnixTimeMilliseconds() },
                    { "purchaseToken", "stand-in-token-" + s_orders },
                    { "developerPayload", developerPayload.ToString(Formatting.None) }
                };
                if (product.definition.type == ProductType.Subscription)
                {
                    json["expiryTimeMillis"] = new DateTimeOffset(expiry ?? purchased).ToUnixTimeMilliseconds();
                    json["autoRenewing"] = true;
                }
                JObject wrapper = new JObject { { "json", json.ToString(Formatting.None) }, { "signature", Signature } };
                product.receipt = new JObject { { "Store", GooglePlay.Name }, { "Payload", wrapper.ToString(Formatting.None) } }.ToString(Formatting.None);
            }

            // The app receipt RefreshAppReceipt hands out: an App Store receipt listing the owned
            // subscriptions (Payload is a JSON list here, not Apple's binary receipt).
            private static string AppReceipt()
            {
                JArray inApps = new JArray();
                foreach (var owned in s_owned)
                {
                    inApps.Add(new JObject
                    {
                        { "productID", owned.Key },
                        { "transactionID", "stand-in-" + owned.Key },
                        { "originalTransactionIdentifier", "stand-in-" + owned.Key },
                        { "purchaseDate", owned.Value.Item1 },
                        { "subscriptionExpirationDate", owned.Value.Item2 },
                        { "quantity", 1 }
                    });
                }
                return new JObject { { "Store", AppleAppStore.Name }, { "Payload", inApps.ToString(Formatting.None) } }.ToString(Formatting.None);
            }

            // The store's hidden object: delivers one answer 0.5 s after it was made, then goes.
            internal class Answer : MonoBehaviour
            {
                internal Action Deliver;
                private readonly double m_due = Engine.Clock + 0.5;

                private void Update()
                {
                    if (Engine.Clock >= m_due)
                    {
                        Destroy(gameObject);
                        Deliver();
                    }
                }
            }

            internal class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
            {
                public ProductCollection products { get { return Products; } }

                // Like a real store, it answers later, in the player loop.
                public void InitiatePurchase(Product product, string payload)
                {
                    Outcome outcome = s_next;
                    DateTime? expiry = s_nextExpiry;
                    bool freeTrial = s_nextFreeTrial;
                    s_next = Outcome.Declined;
                    new GameObject("IAPUtil").AddComponent<Answer>().Deliver = () =>
                    {
                        if (outcome == Outcome.Succeed)
                        {
                            DateTime now = DateTime.UtcNow;
                            GiveReceipt(product, payload, now, expiry, freeTrial);
                            if (product.definition.type == ProductType.Subscription)
                                s_owned[product.definition.id] = (now, expiry ?? now, freeTrial);
                            Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                        }
                        else
                        {
                            Listener.OnPurchaseFailed(product, outcome == Outcome.Cancel ? PurchaseFailureReason.UserCancelled : PurchaseFailureReason.PaymentDeclined);
                        }
                    };
                }

                public T GetExtension<T>()
                {
                    return (T)(object)this;
                }

                public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback)
                {
                    successCallback(AppReceipt());
                }

                // Succeeds, then hands each owned subscription to ProcessPurchase again.
                public void RestoreTransactions(Action<bool> callback)
                {
                    callback(true);
                    foreach (Product product in Products.all.Where(p => s_owned.ContainsKey(p.definition.id)))
                    {
                        var owned = s_owned[product.definition.id];
                        GiveReceipt(product, string.Empty, owned.Item1, owned.Item2, owned.Item3);
                        Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    }
                }

                // The stand-in store has no SKU details (introductory prices).
                public Dictionary<string, string> GetProductJSONDictionary()
                {
                    return null;
                }
            }
        }
    }
}
