using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hierarchy helpers for the UI: lookups by name or path include inactive objects.
/// </summary>
public static class UIToolkits
{
    /// <summary>
    /// The first descendant of root (depth-first) with that name, or at that path below it; null
    /// when none.
    /// </summary>
    public static Transform FindChild(Transform root, string name)
    {
        Transform found = root.Find(name);
        for (int i = 0; found == null && i < root.childCount; i++)
        {
            found = FindChild(root.GetChild(i), name);
        }
        return found;
    }

    /// <summary>
    /// Without a name: the first T in root's subtree (root included). With a name: T on the child
    /// of that name or path; null when missing.
    /// </summary>
    public static T FindComponent<T>(Transform root, string name = null) where T : Component
    {
        if (name == null)
        {
            T[] all = root.GetComponentsInChildren<T>(true);
            return all.Length > 0 ? all[0] : null;
        }
        Transform child = FindChild(root, name);
        return child != null ? child.GetComponent<T>() : null;
    }

    public static void FindComponents<T>(Transform root, List<T> results) where T : Component
    {
        results.AddRange(root.GetComponentsInChildren<T>(true));
    }

    public static bool AddChildComponentMouseClick(Transform root, string name, EventDelegate.Callback callback)
    {
        EventDelegate.Add(FindChild(root, name).GetComponent<UIButton>().onClick, callback);
        return true;
    }

    public static void SetActive(Component component, bool active)
    {
        if (component != null)
        {
            component.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// The stand-in has no projection: the world position (NGUI units, the screen height spanning
    /// -1..1) is mapped to pixels around the screen centre.
    /// </summary>
    public static Vector3 GetUIObjectScreenPos(Transform transform, Camera camera)
    {
        Vector3 position = transform.position;
        float scale = Screen.height / 2f;
        return new Vector3(Screen.width / 2f + position.x * scale, Screen.height / 2f + position.y * scale, 0);
    }
}
