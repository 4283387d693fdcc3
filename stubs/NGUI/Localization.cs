// Stand-in for NGUI's Localization (not the real NGUI): the string table from the TextAsset "Localization" ("key=value" lines).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> table;

    public static string language { get; private set; } = "English";

    static Dictionary<string, string> Table
    {
        get
        {
            if (table == null)
            {
                TextAsset asset = Resources.Load("Localization") as TextAsset;
                table = Parse(asset != null ? asset.text : "");
            }
            return table;
        }
    }

    internal static void Drop()
    {
        table = null;
        language = "English";
    }

    // The value for the key, or the key itself when missing.
    public static string Get(string key)
    {
        return key != null && Table.TryGetValue(key, out string value) ? value : key;
    }

    // Loads a table in the same format for that language, replacing the current one.
    public static void Set(string languageName, byte[] bytes)
    {
        language = languageName;
        table = Parse(new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'));
    }

    static Dictionary<string, string> Parse(string text)
    {
        var result = new Dictionary<string, string>();
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (eq > 0 && !line.StartsWith("#"))
            {
                result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
        }
        return result;
    }
}
