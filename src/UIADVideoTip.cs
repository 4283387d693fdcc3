using System;

/// <summary>
/// Asks before a rewarded ad: OK hides the tip and runs onConfirm (the caller then shows the ad),
/// Cancel hides it and runs onCancel.
/// </summary>
public class UIADVideoTip : UIWindow
{
    UILabel m_title;
    UILabel m_text;
    UISprite m_icon;
    Action m_onConfirm;
    Action m_onCancel;

    public override void OnCreate()
    {
        base.OnCreate();
        m_title = GetChildComponent<UILabel>("Title");
        m_text = GetChildComponent<UILabel>("Text");
        m_icon = GetChildComponent<UISprite>("Icon");
        AddChildComponentMouseClick("OKBtn", () => HideAndRun(m_onConfirm));
        AddChildComponentMouseClick("CancelBtn", () => HideAndRun(m_onCancel));
    }

    /// <summary>
    /// The flag's meaning is not visible from the callers (UIDevilRewards passes true with its cancel
    /// callback); it is not used.
    /// </summary>
    public void ShowADTip(Action onConfirm, string title, string text, string icon = "", bool flag = false, Action onCancel = null)
    {
        m_onConfirm = onConfirm;
        m_onCancel = onCancel;
        m_title.text = Localization.Get(title);
        m_text.text = Localization.Get(text);
        m_icon.gameObject.SetActive(!string.IsNullOrEmpty(icon));
        m_icon.spriteName = icon;
        ShowWindow();
    }
}
