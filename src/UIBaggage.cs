public class UIBaggage : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
    }
}
