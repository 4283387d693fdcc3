/*
 * Extension helpers that set one local-position axis while keeping the others, plus a typed
 * descendant lookup passed on to UIToolkits.
 */
using UnityEngine;

public static class UI_Extensions
{
    public static void LocalPositionX(this Transform transform, float x)
    {
        // localPosition yields a Vector3 copy, so the axis is changed on a local and the whole
        // vector written back.
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void LocalPositionX(this GameObject gameObject, float x)
    {
        gameObject.transform.LocalPositionX(x);
    }

    public static void LocalPositionY(this Transform transform, float y)
    {
        Vector3 position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }

    /// <summary>
    /// T on the descendant with that name or path (inactive included), or null.
    /// </summary>
    public static T FindChild<T>(this Transform transform, string path) where T : Component
    {
        return UIToolkits.FindComponent<T>(transform, path);
    }
}
