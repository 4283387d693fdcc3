// The six plain pieces come first, so every plain colour is below ColorBomb.
public enum TBlockColor
{
    None,
    Purple,
    Green,
    Blue,
    Yellow,
    Red,
    Cyan,
    NotInUse,
    ColorBomb,
    ColorBomb_ColorBomb,
    Bomb_Bomb,
    ColorBubble,
    Jelly,
    Flower,
    Stone,
    Bee,
    WenXiang,
    Nut1,
    Nut2,
}
