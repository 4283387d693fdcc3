/// <summary>
/// Has one value, LandeTro, which is therefore also its default.
/// </summary>
public enum CloudServerType
{
    LandeTro
}
