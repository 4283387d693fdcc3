// Stand-in for the Kii cloud server (keeps in memory what the game uploaded).
using System.Collections.Generic;

namespace KiiCloudStandIn
{
    public static class KiiServer
    {
        // user id → key → uploaded json.
        public static Dictionary<string, Dictionary<string, string>> Store = new Dictionary<string, Dictionary<string, string>>();

        public static string Login(string socialId, string token)
        {
            return string.IsNullOrEmpty(socialId) ? null : "kii-" + socialId;
        }

        public static void Upload(string userId, string key, string json)
        {
            if (!Store.ContainsKey(userId))
                Store[userId] = new Dictionary<string, string>();
            Store[userId][key] = json;
        }

        public static void Clear(string userId)
        {
            Store.Remove(userId);
        }
    }
}
