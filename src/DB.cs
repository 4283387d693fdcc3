using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The persistent key store over PlayerPrefs. Longs and int arrays are kept as strings (arrays
/// comma separated). The int keys registered with InitEncryptionField are kept obfuscated under the
/// same key; a plain value (as a prepared save holds) still reads.
/// </summary>
public static class DB
{
    // Marks an obfuscated value: "#" + Base64 of the UTF-8 text XOR-ed with s_xorKey.
    private const string EncryptedPrefix = "#";
    private static readonly byte[] s_xorKey = Encoding.UTF8.GetBytes("Match3DB");
    private static HashSet<string> s_encryptedKeys = new HashSet<string>();

    public static void InitEncryptionField(string[] keys)
    {
        s_encryptedKeys.UnionWith(keys);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static int GetInt(string key, int def = 0)
    {
        if (!s_encryptedKeys.Contains(key))
        {
            return PlayerPrefs.GetInt(key, def);
        }
        string text = PlayerPrefs.GetString(key, "");
        if (text.StartsWith(EncryptedPrefix))
        {
            text = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text.Substring(EncryptedPrefix.Length))));
        }
        return text == "" ? PlayerPrefs.GetInt(key, def) : int.Parse(text, CultureInfo.InvariantCulture);
    }

    public static void SetInt(string key, int value)
    {
        if (s_encryptedKeys.Contains(key))
        {
            PlayerPrefs.SetString(key, EncryptedPrefix + Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value.ToString(CultureInfo.InvariantCulture)))));
        }
        else
        {
            PlayerPrefs.SetInt(key, value);
        }
    }

    public static float GetFloat(string key, float def = 0)
    {
        return PlayerPrefs.GetFloat(key, def);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static long GetLong(string key, long def = 0)
    {
        long value;
        return long.TryParse(GetString(key, null), out value) ? value : def;
    }

    public static void SetLong(string key, long value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static string GetString(string key, string def = "")
    {
        return PlayerPrefs.GetString(key, def);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Always returns length values: missing or unreadable entries are def, extra ones are dropped.
    /// </summary>
    public static int[] GetIntArray(string key, int def, int length)
    {
        string[] parts = GetString(key, "").Split(',');
        int[] values = new int[length];
        for (int i = 0; i < length; i++)
        {
            if (i >= parts.Length || !int.TryParse(parts[i], out values[i]))
            {
                values[i] = def;
            }
        }
        return values;
    }

    public static void SetIntArray(string key, int[] values)
    {
        SetString(key, string.Join(",", values));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    private static byte[] Xor(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; i++)
        {
            bytes[i] ^= s_xorKey[i % s_xorKey.Length];
        }
        return bytes;
    }
}
