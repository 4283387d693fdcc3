/// <summary>
/// Declares ChasingManager as a class with no members of its own.
/// </summary>
public class ChasingManager
{
}
