using UnityEngine;

public class ResourceManager
{
    private static ResourceManager s_singleton;

    public static ResourceManager Singleton
    {
        get { return s_singleton ?? (s_singleton = new ResourceManager()); }
    }

    /// <summary>
    /// The text of the TextAsset resource name, or "" when there is none.
    /// </summary>
    public string LoadTextFile(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>(name);
        return asset != null ? asset.text : "";
    }
}
