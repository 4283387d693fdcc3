using System.Collections.Generic;

/// <summary>
/// A game state (login/map or stage). Pop-up windows go through the state: PopUpWindow replaces the
/// current pop-ups, PopUpSubWindow opens one above them, ClosePopUpWindow closes the top one.
/// </summary>
public class State
{
    // Bottom to top.
    private List<UIWindow> m_popUpWindows = new List<UIWindow>();

    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnLoadLevel()
    {
    }

    public void PopUpWindow(UIWindow window)
    {
        m_popUpWindows.Remove(window);
        CloseAll(false);
        m_popUpWindows.Add(window);
        window.ShowWindow();
    }

    public void PopUpSubWindow(UIWindow window)
    {
        m_popUpWindows.Remove(window);
        m_popUpWindows.Add(window);
        window.ShowWindow();
    }

    public void ClosePopUpWindow(bool closeAll = false, bool immediately = false)
    {
        if (closeAll)
        {
            CloseAll(immediately);
            return;
        }
        UIWindow top = GetPopUpWindow();
        if (top != null)
        {
            m_popUpWindows.Remove(top);
            top.CloseWindow(immediately);
        }
    }

    /// <summary>
    /// The top pop-up still shown, or null. Pop-ups that hid themselves are dropped.
    /// </summary>
    public UIWindow GetPopUpWindow()
    {
        m_popUpWindows.RemoveAll(w => !w.Visible);
        return m_popUpWindows.Count > 0 ? m_popUpWindows[m_popUpWindows.Count - 1] : null;
    }

    private void CloseAll(bool immediately)
    {
        while (GetPopUpWindow() != null)
        {
            ClosePopUpWindow(false, immediately);
        }
    }
}
