// Stand-in for Unity IAP's SubscriptionManager, SubscriptionInfo and Result (reads the stand-in's Google Play subscription receipts).
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public enum Result
    {
        True,
        False
    }

    public class SubscriptionManager
    {
        private readonly Product m_product;

        /// <summary>
        /// intro_json is ignored here; Unity IAP reads introductory price details from it.
        /// </summary>
        public SubscriptionManager(Product product, string intro_json)
        {
            m_product = product;
        }

        public SubscriptionInfo getSubscriptionInfo()
        {
            // Only the Google Play receipt layout is read; Unity IAP also reads App Store
            // receipts.
            JObject wrapper = JObject.Parse(m_product.receipt);
            JObject json = JObject.Parse((string)JObject.Parse((string)wrapper["Payload"])["json"]);
            JObject developerPayload = JObject.Parse((string)json["developerPayload"]);
            return new SubscriptionInfo
            {
                m_productId = (string)json["productId"],
                m_purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds((long)json["purchaseTime"]).UtcDateTime,
                m_expireDate = DateTimeOffset.FromUnixTimeMilliseconds((long)json["expiryTimeMillis"]).UtcDateTime,
                m_freeTrial = (bool)developerPayload["is_free_trial"],
                m_autoRenewing = (bool)json["autoRenewing"]
            };
        }
    }

    public class SubscriptionInfo
    {
        internal string m_productId;
        internal DateTime m_purchaseDate;
        internal DateTime m_expireDate;
        internal bool m_freeTrial;
        internal bool m_autoRenewing;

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
