/// <summary>
/// Has a single value, NoDrag, which is also its default.
/// </summary>
public enum FtueType
{
    NoDrag
}
