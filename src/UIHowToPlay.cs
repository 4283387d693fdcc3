// The help window: how to play, from the string table.
public class UIHowToPlay : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
        GetChildComponent<UILabel>("Text").text = Localization.Get("HowToPlayText");
    }
}
