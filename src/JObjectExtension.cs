/*
 * Adds JObject.Has, true when the object has that top-level property name.
 */
using Newtonsoft.Json.Linq;

namespace NotDashGame.Extension.Instance
{
    public static class JObjectExtension
    {
        public static bool Has(this JObject json, string key)
        {
            return json.ContainsKey(key);
        }
    }
}
