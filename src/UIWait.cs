/// <summary>
/// The waiting window shown while a purchase or restore runs; it hides itself after the given time.
/// </summary>
public class UIWait : UIWindow
{
    UILabel m_text;
    // Counts StartWait calls, so the time-out of an earlier wait does not end a later one.
    int m_waitId;

    public override void OnCreate()
    {
        base.OnCreate();
        m_text = GetChildComponent<UILabel>("Text");
    }

    public void StartWait(int seconds, string text)
    {
        m_text.text = text;
        ShowWindow();
        int waitId = ++m_waitId;
        Timer.AddDelayFunc(seconds, () =>
        {
            if (waitId == m_waitId)
            {
                EndWait();
            }
        });
    }

    public void EndWait()
    {
        HideWindow();
    }
}
