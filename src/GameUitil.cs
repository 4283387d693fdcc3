public static class GameUitil
{
    // The colour a special counts as on the board's counters: the colour of the same name.
    public static TBlockColor GetBlockColor(TSpecialBlock special)
    {
        return (TBlockColor)System.Enum.Parse(typeof(TBlockColor), special.ToString());
    }
}
