/// <summary>
/// Declares UIDrawer as a class with no members of its own.
/// </summary>
public class UIDrawer
{
}
