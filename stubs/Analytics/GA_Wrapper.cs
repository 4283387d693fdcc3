// Stand-in for GameAnalytics' GA_Wrapper (sends nothing; keeps what it was sent).
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        // "<event id>|<value>" ("<event id>|" without a value); resource events are
        // "<Flow>:<currency>:<itemType>:<itemId>|<amount>"; dimensions "SetCustomDimension01|<value>".
        // Fields, when given, follow the value after a comma as JSON.
        public static List<string> Events = new List<string>();

        // Without a value: (id) and (id, null) bind here only.
        public static void AddDesignEvent(string eventName, IDictionary<string, object> fields = null)
        {
            Events.Add(eventName + "|" + WithFields(string.Empty, fields));
        }

        public static void AddDesignEvent(string eventName, float value, IDictionary<string, object> fields = null)
        {
            Events.Add(eventName + "|" + WithFields(value.ToString(CultureInfo.InvariantCulture), fields));
        }

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId, IDictionary<string, object> fields = null)
        {
            Events.Add(flowType + ":" + currency + ":" + itemType + ":" + itemId + "|" + WithFields(amount.ToString(CultureInfo.InvariantCulture), fields));
        }

        public static void SetCustomDimension01(string dimension) { Events.Add("SetCustomDimension01|" + dimension); }

        public static void SetCustomDimension02(string dimension) { Events.Add("SetCustomDimension02|" + dimension); }

        public static void SetCustomDimension03(string dimension) { Events.Add("SetCustomDimension03|" + dimension); }

        private static string WithFields(string value, IDictionary<string, object> fields)
        {
            return fields == null ? value : value + "," + JsonConvert.SerializeObject(fields);
        }
    }
}
