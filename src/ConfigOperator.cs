using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads a config text of "Key=Value" lines. Empty lines and lines starting with "//" are skipped;
/// a later line wins over an earlier one with the same key.
/// </summary>
public class ConfigOperator
{
    private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

    public ConfigOperator(string text)
    {
        using (StringReader reader = new StringReader(text))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("//") || eq <= 0)
                {
                    continue;
                }
                m_values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }
    }

    public string GetStringValue(string key)
    {
        string value;
        return m_values.TryGetValue(key, out value) ? value : "";
    }

    public int GetIntValue(string key)
    {
        int value;
        return int.TryParse(GetStringValue(key), out value) ? value : 0;
    }
}
