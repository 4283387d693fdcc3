/// <summary>
/// A memberless class; its instances carry no data or behaviour.
/// </summary>
public class PiggyManager
{
}
