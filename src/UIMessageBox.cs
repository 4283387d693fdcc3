using System;

/// <summary>
/// The message box: a text with an OK button (Show) or with two buttons (ShowConfirm). A button hides
/// the box and runs its callback.
/// </summary>
public class UIMessageBox : UIWindow
{
    UILabel m_title;
    UILabel m_text;
    UILabel m_okLabel;
    UILabel m_cancelLabel;
    UIButton m_cancelBtn;
    Action m_onOK;
    Action m_onCancel;

    public override void OnCreate()
    {
        base.OnCreate();
        m_title = GetChildComponent<UILabel>("Title");
        m_text = GetChildComponent<UILabel>("Text");
        m_okLabel = GetChildComponent<UILabel>("OKBtn/Label");
        m_cancelLabel = GetChildComponent<UILabel>("CancelBtn/Label");
        m_cancelBtn = GetChildComponent<UIButton>("CancelBtn");
        AddChildComponentMouseClick("OKBtn", () => HideAndRun(m_onOK));
        AddChildComponentMouseClick("CancelBtn", () => HideAndRun(m_onCancel));
    }

    /// <summary>
    /// Shows text with an OK button; onClose runs when it is pressed. The flag's meaning is not
    /// visible from the callers; it is not used.
    /// </summary>
    public static void Show(string text, bool flag = false, Action onClose = null)
    {
        UIMessageBox box = UIWindowManager.Singleton.GetUIWindow<UIMessageBox>();
        box.Open(text, Localization.Get("UIMessageTitle"), Localization.Get("OK"), onClose, null, null);
    }

    /// <summary>
    /// Shows text with two buttons: the first (CancelBtn, label1) runs first, the second (OKBtn,
    /// label2) runs second. Labels and title go through Localization.
    /// </summary>
    public static void ShowConfirm(string text, bool flag, Action first, Action second, string label1, string label2, string title)
    {
        UIMessageBox box = UIWindowManager.Singleton.GetUIWindow<UIMessageBox>();
        box.Open(text, Localization.Get(title), Localization.Get(label2), second, Localization.Get(label1), first);
    }

    void Open(string text, string title, string okLabel, Action onOK, string cancelLabel, Action onCancel)
    {
        m_text.text = Localization.Get(text);
        m_title.text = title;
        m_okLabel.text = okLabel;
        m_onOK = onOK;
        m_onCancel = onCancel;
        // Show has no second button.
        m_cancelBtn.gameObject.SetActive(cancelLabel != null);
        if (cancelLabel != null)
        {
            m_cancelLabel.text = cancelLabel;
        }
        ShowWindow();
    }
}
