// Stand-in for NGUI's Localization (not the real NGUI): the string table from the TextAsset "Localization" ("key=value" lines).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> table;

    public static string language { get; private set; } = "English";

    internal static void Drop()
    {
        table = null;
        language = "English";
    }

    // The value for the key, or the key itself when missing.
    public static string Get(string key)
    {
        table = table ?? Parse(Resources.Load<TextAsset>("Localization").text);
        return key != null && table.TryGetValue(key, out string value) ? value : key;
    }

    // Loads a table in the same format for that language, replacing the current one.
    public static void Set(string languageName, byte[] bytes)
    {
        language = languageName;
        table = Parse(Encoding.UTF8.GetString(bytes));
    }

    static Dictionary<string, string> Parse(string text)
    {
        var result = new Dictionary<string, string>();
        foreach (string line in text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
            {
                result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }
        return result;
    }
}
