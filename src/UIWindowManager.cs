using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates each window once (per type and prefab name) from its view under its anchor, and
/// updates the visible ones.
/// </summary>
public class UIWindowManager
{
    public enum Anchor
    {
        Top,
        Center,
        Bottom
    }

    public static UIWindowManager Singleton { get; private set; }

    // [0] top, [1] center, [2] bottom anchor under NGUIRootUI.
    public List<GameObject> GameAnchorObject = new List<GameObject>();

    private Dictionary<string, UIWindow> m_windows = new Dictionary<string, UIWindow>();

    public UIWindowManager()
    {
        Singleton = this;
        foreach (Anchor anchor in new[] { Anchor.Top, Anchor.Center, Anchor.Bottom })
        {
            GameAnchorObject.Add(GameObject.Find("NGUIRootUI/" + anchor + "Anchor"));
        }
    }

    public T GetUIWindow<T>() where T : UIWindow, new()
    {
        return CreateWindow<T>();
    }

    /// <summary>
    /// The window of type T with that prefab name (default: its PrefabName), created on first use
    /// under the given anchor (default: its GetDefaultAnchor). The two flags' meaning is not
    /// visible from the only caller; they are not used.
    /// </summary>
    public T CreateWindow<T>(string prefab = null, Anchor? anchor = null, bool flag1 = false, bool flag2 = false) where T : UIWindow, new()
    {
        string key = typeof(T).FullName + "/" + prefab;
        UIWindow existing;
        if (m_windows.TryGetValue(key, out existing))
        {
            return (T)existing;
        }
        T window = new T();
        string name = prefab ?? window.PrefabName;
        window.m_prefabName = name;
        GameObject view = Resources.Load("UIPerfab/" + name) as GameObject;
        GameObject obj;
        if (view != null)
        {
            obj = Object.Instantiate(view);
        }
        else
        {
            Debug.LogError("UIWindowManager: missing view UIPerfab/" + name);
            obj = new GameObject(name);
        }
        Transform parent = GetParent(window.GetDefaultCamera(), anchor ?? window.GetDefaultAnchor());
        if (parent != null)
        {
            obj.transform.parent = parent;
        }
        obj.name = name;
        obj.SetActive(false);
        window.mUIObject = obj;
        m_windows[key] = window;
        window.OnCreate();
        return window;
    }

    public bool IsVisible<T>() where T : UIWindow
    {
        foreach (UIWindow window in m_windows.Values)
        {
            if (window is T && window.Visible)
            {
                return true;
            }
        }
        return false;
    }

    public void Update()
    {
        foreach (UIWindow window in new List<UIWindow>(m_windows.Values))
        {
            if (window.Visible)
            {
                window.OnUpdate();
            }
        }
    }

    private Transform GetParent(WindowCamera camera, Anchor anchor)
    {
        if (camera == WindowCamera.GameCamera)
        {
            GameObject root = GameObject.Find("NGUIRootGameArea");
            if (root == null)
            {
                return null;
            }
            return root.transform.childCount > 0 ? root.transform.GetChild(0) : root.transform;
        }
        GameObject anchorObject = GameAnchorObject[(int)anchor];
        return anchorObject != null ? anchorObject.transform : null;
    }
}
