// Stand-in for the Adsforce attribution SDK (sends nothing; keeps what it was sent).
using System;
using System.Collections.Generic;

namespace Adsforce
{
    public static class AdsforceApi
    {
        // "Method|args", e.g. "initAdsforceSDK|<app id>,<key>,<url>,32400".
        public static List<string> Events = new List<string>();

        public static void initAdsforceSDK(string appId, string publicKey, string trackUrl, string ttl)
        {
            Events.Add("initAdsforceSDK|" + string.Join(",", appId, publicKey, trackUrl, ttl));
        }

        public static void googlePayWithProductPrice(string price, string currency, string base64Key, string signature, string purchaseJson)
        {
            Events.Add("googlePayWithProductPrice|" + string.Join(",", price, currency, base64Key, signature, purchaseJson));
        }
    }
}
