// Stand-in for GameAnalytics' GA_Wrapper (sends nothing; keeps what it was sent).
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        // "<event id>|<value>" ("<event id>|" without a value); resource events are
        // "<Flow>:<currency>:<itemType>:<itemId>|<amount>"; dimensions "SetCustomDimension01|<value>".
        public static List<string> Events = new List<string>();

        // Without a value: (id) and (id, null) bind here only. The game sends no fields.
        public static void AddDesignEvent(string eventName, IDictionary<string, object> fields = null)
        {
            Events.Add(eventName + "|");
        }

        public static void AddDesignEvent(string eventName, float value, IDictionary<string, object> fields = null)
        {
            Events.Add(eventName + "|" + value.ToString(CultureInfo.InvariantCulture));
        }

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId, IDictionary<string, object> fields = null)
        {
            Events.Add(flowType + ":" + currency + ":" + itemType + ":" + itemId + "|" + amount.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetCustomDimension01(string dimension) { Events.Add("SetCustomDimension01|" + dimension); }

        public static void SetCustomDimension02(string dimension) { Events.Add("SetCustomDimension02|" + dimension); }

        public static void SetCustomDimension03(string dimension) { Events.Add("SetCustomDimension03|" + dimension); }
    }
}
