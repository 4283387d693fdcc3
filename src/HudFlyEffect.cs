/// <summary>
/// Three values, Gold, Heart and PetPoint, numbered zero to two.
/// </summary>
public enum HudFlyEffect
{
    Gold,
    Heart,
    PetPoint
}
