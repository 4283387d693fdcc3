/// <summary>
/// A class with no members; its instances hold no state.
/// </summary>
public class CollectionManager
{
}
