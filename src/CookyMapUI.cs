/// <summary>
/// Map UI subclass that adds no behaviour of its own beyond MapUI.
/// </summary>
public class CookyMapUI : MapUI
{
    public CookyMapUI() {
    }
}
