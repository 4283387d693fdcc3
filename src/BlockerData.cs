// A blocker on the map; its map area is (Stage - 1) / 40.
public class BlockerData
{
    public int Stage;
}
