// Stand-in for the Normetia analytics SDK (sends nothing; keeps what it was sent).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public class NormetiaAnalysis
    {
        public static readonly NormetiaAnalysis Instance = new NormetiaAnalysis();

        // "<name>|<payload>" for each call, e.g. "T06|12" or "logPayment|user,json,signature".
        public static List<string> Events = new List<string>();

        public void trackString(string id, string payload) { Events.Add(id + "|" + payload); }

        public void facebookLogin(string fbUserId, string fbAppId, string token)
        {
            Events.Add("facebookLogin|" + string.Join(",", fbUserId, fbAppId, token));
        }

        public void logPayment(string userId, string json, string signature)
        {
            Events.Add("logPayment|" + string.Join(",", userId, json, signature));
        }
    }
}
