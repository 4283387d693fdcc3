public class UIArchivement : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
    }
}
