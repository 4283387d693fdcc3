using UnityEngine;

/// <summary>
/// A window: a view object (mUIObject) created by UIWindowManager from UIPerfab/PrefabName, with
/// the create/show/update/hide hooks the subclasses override.
/// </summary>
public class UIWindow
{
    public GameObject mUIObject;

    // Set by UIWindowManager when a window is created from a given prefab name.
    internal string m_prefabName;

    public virtual string PrefabName
    {
        get { return m_prefabName ?? GetType().Name; }
    }

    public bool Visible
    {
        get { return mUIObject != null && mUIObject.activeSelf; }
    }

    public virtual WindowCamera GetDefaultCamera()
    {
        return WindowCamera.UICamera;
    }

    public virtual UIWindowManager.Anchor GetDefaultAnchor()
    {
        return UIWindowManager.Anchor.Center;
    }

    public virtual void OnCreate()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnShowEffectPlayOver()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnHide()
    {
    }

    public virtual void OnCloseWindow()
    {
    }

    public void ShowWindow()
    {
        mUIObject.SetActive(true);
        OnShow();
        OnShowEffectPlayOver();
    }

    public void HideWindow(bool immediately = false)
    {
        OnHide();
        mUIObject.SetActive(false);
    }

    public void CloseWindow(bool immediately = false)
    {
        HideWindow(immediately);
        OnCloseWindow();
    }

    /// <summary>
    /// The component T of the child with that name or path under the window (inactive included),
    /// or null.
    /// </summary>
    public T GetChildComponent<T>(string name) where T : Component
    {
        return UIToolkits.FindComponent<T>(mUIObject.transform, name);
    }

    /// <summary>
    /// Adds callback to the child's UIButton.onClick (adding a UIButton when it has none).
    /// </summary>
    public bool AddChildComponentMouseClick(string name, EventDelegate.Callback callback)
    {
        return UIToolkits.AddChildComponentMouseClick(mUIObject.transform, name, callback);
    }

    protected static Object Instantiate(Object original)
    {
        return Object.Instantiate(original);
    }
}
