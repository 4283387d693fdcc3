/// <summary>
/// Declares ServerFlag as a class with no members of its own.
/// </summary>
public class ServerFlag
{
}
