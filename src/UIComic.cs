/// <summary>
/// The comic window; the game only asks whether it is showing.
/// </summary>
public class UIComic : UIWindow
{
}
