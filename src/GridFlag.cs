/// <summary>
/// Declares no named values; default(GridFlag) is zero, matching no name.
/// </summary>
public enum GridFlag
{
}
