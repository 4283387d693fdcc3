// Stand-in for the Adsforce attribution SDK (sends nothing).
namespace Adsforce
{
    public static class AdsforceApi
    {
        public static void initAdsforceSDK(string appId, string publicKey, string trackUrl, string ttl)
        {
        }

        public static void googlePayWithProductPrice(string price, string currency, string base64Key, string signature, string purchaseJson)
        {
        }
    }
}
