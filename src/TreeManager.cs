/// <summary>
/// A memberless class whose instances carry no state at all.
/// </summary>
public class TreeManager
{
}
