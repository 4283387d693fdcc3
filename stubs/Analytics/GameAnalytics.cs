// Stand-in for the GameAnalytics SDK's GameAnalytics class and GAResourceFlowType (sends nothing; keeps what it was sent).
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Unlike the library's enum, this one has no Undefined = 0 member; Source and Sink keep its
    /// values.
    /// </summary>
    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2
    }

    public static class GameAnalytics
    {
        // "Method|args", e.g. "NewBusinessEvent|USD,99,CoinPack,Coins1,Store".
        public static List<string> Events = new List<string>();

        public static void Initialize() { Events.Add("Initialize|"); }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Events.Add("NewBusinessEventGooglePlay|" + string.Join(",", currency, amount.ToString(), itemType, itemId, cartType, receipt, signature));
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Events.Add("NewBusinessEvent|" + string.Join(",", currency, amount.ToString(), itemType, itemId, cartType));
        }
    }
}
