// Stand-in for Unity IAP's SubscriptionManager, SubscriptionInfo and Result (reads the stand-in's Google Play receipts).
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public enum Result
    {
        True,
        False,
        Unsupported
    }

    public class SubscriptionManager
    {
        private readonly Product m_product;

        public SubscriptionManager(Product product, string intro_json)
        {
            m_product = product;
        }

        // Like Unity's, it refuses a product without a receipt, a product that is not a
        // subscription, and a store it cannot read (Unity throws its own exception types there).
        public SubscriptionInfo getSubscriptionInfo()
        {
            if (m_product.receipt == null)
                throw new InvalidOperationException("The product has no receipt.");
            if (m_product.definition.type != ProductType.Subscription)
                throw new InvalidOperationException("The product is not a subscription: " + m_product.definition.id);
            JObject wrapper = JObject.Parse(m_product.receipt);
            if ((string)wrapper["Store"] != GooglePlay.Name)
                throw new NotSupportedException("Subscription info is not supported for store " + wrapper["Store"]);
            JObject json = JObject.Parse((string)JObject.Parse((string)wrapper["Payload"])["json"]);
            JObject developerPayload = JObject.Parse((string)json["developerPayload"]);
            DateTime purchased = DateTimeOffset.FromUnixTimeMilliseconds((long)json["purchaseTime"]).UtcDateTime;
            DateTime expires = json["expiryTimeMillis"] == null ? purchased : DateTimeOffset.FromUnixTimeMilliseconds((long)json["expiryTimeMillis"]).UtcDateTime;
            return new SubscriptionInfo((string)json["productId"], purchased, expires, (bool)developerPayload["is_free_trial"], (bool?)json["autoRenewing"] == true);
        }
    }

    public class SubscriptionInfo
    {
        private readonly string m_productId;
        private readonly DateTime m_purchaseDate;
        private readonly DateTime m_expireDate;
        private readonly bool m_freeTrial;
        private readonly bool m_autoRenewing;

        public SubscriptionInfo(string productId, DateTime purchaseDate, DateTime expireDate, bool freeTrial, bool autoRenewing)
        {
            m_productId = productId;
            m_purchaseDate = purchaseDate;
            m_expireDate = expireDate;
            m_freeTrial = freeTrial;
            m_autoRenewing = autoRenewing;
        }

        public string getProductId() { return m_productId; }

        public DateTime getPurchaseDate() { return m_purchaseDate; }

        public DateTime getExpireDate() { return m_expireDate; }

        public Result isSubscribed() { return m_expireDate > DateTime.UtcNow ? Result.True : Result.False; }

        public Result isExpired() { return isSubscribed() == Result.True ? Result.False : Result.True; }

        public Result isCancelled() { return m_autoRenewing ? Result.False : Result.True; }

        public Result isFreeTrial() { return m_freeTrial ? Result.True : Result.False; }

        public Result isAutoRenewing() { return m_autoRenewing ? Result.True : Result.False; }

        public TimeSpan getRemainingTime() { return isSubscribed() == Result.True ? m_expireDate - DateTime.UtcNow : TimeSpan.Zero; }

        // The stand-in store sells no introductory prices.
        public Result isIntroductoryPricePeriod() { return Result.False; }

        public string getIntroductoryPrice() { return "not available"; }

        public TimeSpan getIntroductoryPricePeriod() { return TimeSpan.Zero; }

        public long getIntroductoryPricePeriodCycles() { return 0; }
    }
}
