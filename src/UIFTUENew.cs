/// <summary>
/// The newer tutorial overlay; quitting ends it.
/// </summary>
public class UIFTUENew : UIWindow
{
    public void EndFTUE()
    {
        HideWindow(true);
    }
}
