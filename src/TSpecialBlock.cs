// Specials a board can drop.
public enum TSpecialBlock
{
    Bee,
}
