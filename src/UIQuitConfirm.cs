/// <summary>
/// Asks before leaving the game from the map.
/// </summary>
public class UIQuitConfirm : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("OKBtn", () => UnityEngine.Application.Quit());
        AddCloseButton("CancelBtn");
    }
}
