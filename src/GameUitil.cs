public static class GameUitil
{
    // The colour a special counts as on the board's counters; specials without one give None.
    public static TBlockColor GetBlockColor(TSpecialBlock special)
    {
        switch (special)
        {
            case TSpecialBlock.ColorBomb:
                return TBlockColor.ColorBomb;
            case TSpecialBlock.ColorBubble:
                return TBlockColor.ColorBubble;
            case TSpecialBlock.Bee:
                return TBlockColor.Bee;
            case TSpecialBlock.WenXiang:
                return TBlockColor.WenXiang;
            case TSpecialBlock.Nut1:
                return TBlockColor.Nut1;
            case TSpecialBlock.Nut2:
                return TBlockColor.Nut2;
        }
        return TBlockColor.None;
    }
}
