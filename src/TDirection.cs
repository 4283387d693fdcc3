/// <summary>
/// Declares no named values; default(TDirection) is an unnamed zero.
/// </summary>
public enum TDirection
{
}
