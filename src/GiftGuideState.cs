/// <summary>
/// Has one value, Closed, so every default instance is Closed.
/// </summary>
public enum GiftGuideState
{
    Closed
}
