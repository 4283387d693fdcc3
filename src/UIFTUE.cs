/// <summary>
/// The tutorial step overlay; while it shows a step, the HUD's menu stays closed.
/// </summary>
public class UIFTUE : UIWindow
{
    public bool HasFtue()
    {
        return Visible;
    }

    public void EndFTUEStep()
    {
        HideWindow(true);
    }
}
