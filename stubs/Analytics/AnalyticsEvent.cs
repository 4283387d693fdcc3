// Stand-in for Unity Analytics' AnalyticsEvent (sends nothing; keeps what it was sent).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static bool debugMode;

        // "<name>|<data as JSON>", e.g. "SocialLogin:Net Check End|{"time":120}"; "<name>|" without data.
        public static List<string> Events = new List<string>();

        public static void Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Events.Add(customEventName + "|" + (eventData == null ? string.Empty : JsonConvert.SerializeObject(eventData)));
        }
    }
}
