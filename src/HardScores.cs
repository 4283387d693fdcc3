/// <summary>
/// Has one value, LightUser, which is also its zero default.
/// </summary>
public enum HardScores
{
    LightUser
}
