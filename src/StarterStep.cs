/// <summary>
/// Has one value, GameInited, which is also its default.
/// </summary>
public enum StarterStep
{
    GameInited
}
