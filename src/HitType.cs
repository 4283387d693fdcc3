/// <summary>
/// Has one value, None, which is zero and therefore the default.
/// </summary>
public enum HitType
{
    None,
}
