using UnityEngine;

/// <summary>
/// The single T behaviour, created on its own GameObject on first use.
/// </summary>
public static class MBSingleton<T> where T : MonoBehaviour
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return s_instance;
        }
    }
}
