// Specials a board can generate or drop.
public enum TSpecialBlock
{
    None,
    ColorBomb,
    ColorBubble,
    Bee,
    WenXiang,
    Nut1,
    Nut2,
}
