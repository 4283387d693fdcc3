/// <summary>
/// Top-anchored window on the game camera with six collect counters, all reset to "0" on each show
/// and then kept to the live board's destroyed totals.
/// </summary>
public class UIDevTipInGame : UIWindow
{
    private UILabel[] m_lbls = new UILabel[6];

    public override WindowCamera GetDefaultCamera()
    {
        return WindowCamera.GameCamera;
    }

    public override UIWindowManager.Anchor GetDefaultAnchor()
    {
        return UIWindowManager.Anchor.Top;
    }

    public override void OnCreate()
    {
        base.OnCreate();
        // Children are named Collect1 to Collect6, stored at indexes 0 to 5.
        for (int i = 1; i <= 6; i++)
        {
            var trans = GetChildComponent<UnityEngine.Transform>("Collect" + i);
            m_lbls[i - 1] = UIToolkits.FindComponent<UILabel>(trans, "Label");
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        for (int i = 0; i < 6; i++)
        {
            m_lbls[i].text = "0";
        }
    }

    // Counter i shows how many pieces of plain colour i + 1 the live board has destroyed.
    public override void OnUpdate()
    {
        base.OnUpdate();
        for (int i = 0; i < 6; i++)
        {
            m_lbls[i].text = GameLogic.Singleton.m_gameArea.GetGameCounter((TBlockColor)(i + 1)).totalDestoryCount.ToString();
        }
    }
}
