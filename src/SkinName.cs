/// <summary>
/// Fourteen skin names, Official first at zero and JewelTemple last at thirteen.
/// </summary>
public enum SkinName
{
    Official,
    CandyWorld,
    FishCrush,
    CookieBlast,
    DessertCrush,
    JewelMania,
    CandyMania,
    FarmCrush,
    JellyJam,
    FruitBlast,
    JewelCrush,
    ToyCrush,
    BillingCrush,
    JewelTemple
}
