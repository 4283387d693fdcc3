/// <summary>
/// The stage editor window; the HUD only hides it when it is showing.
/// </summary>
public class UIStageEditor : UIWindow
{
}
