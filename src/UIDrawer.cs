public class UIDrawer
{
    public UIDrawer()
    {
    }
}
