using UnityEngine;

/// <summary>
/// A window: a view object (mUIObject) created by UIWindowManager from UIPerfab/<prefab name>, with
/// the create/show/update/hide hooks the subclasses override.
/// </summary>
public class UIWindow
{
    public GameObject mUIObject;

    public bool Visible
    {
        get { return mUIObject.activeSelf; }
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

    public bool AddChildComponentMouseClick(string name, EventDelegate.Callback callback)
    {
        return UIToolkits.AddChildComponentMouseClick(mUIObject.transform, name, callback);
    }

    // A button that closes the top pop-up.
    protected void AddCloseButton(string name)
    {
        AddChildComponentMouseClick(name, () => BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow());
    }

    // The buttons of the message windows: hide, then run the button's callback (if any).
    protected void HideAndRun(System.Action callback)
    {
        HideWindow();
        if (callback != null)
        {
            callback();
        }
    }

    protected static Object Instantiate(Object original)
    {
        return Object.Instantiate(original);
    }
}
