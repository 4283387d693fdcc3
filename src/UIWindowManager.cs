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
    }

    public static UIWindowManager Singleton { get; private set; }

    // [0] top, [1] center anchor under NGUIRootUI.
    public List<GameObject> GameAnchorObject = new List<GameObject>();

    private Dictionary<string, UIWindow> m_windows = new Dictionary<string, UIWindow>();

    public UIWindowManager()
    {
        Singleton = this;
        GameAnchorObject.Add(GameObject.Find("NGUIRootUI/TopAnchor"));
        GameAnchorObject.Add(GameObject.Find("NGUIRootUI/CenterAnchor"));
    }

    public T GetUIWindow<T>() where T : UIWindow, new()
    {
        return CreateWindow<T>();
    }

    /// <summary>
    /// The window of type T with that prefab name (default: the type's name), created on first use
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
        string name = prefab ?? typeof(T).Name;
        GameObject obj = Object.Instantiate(Resources.Load("UIPerfab/" + name) as GameObject);
        obj.transform.parent = GetParent(window.GetDefaultCamera(), anchor ?? window.GetDefaultAnchor());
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
            return GameObject.Find("NGUIRootGameArea/Camera").transform;
        }
        return GameAnchorObject[(int)anchor].transform;
    }
}
