// One row of CapsConfig's item table: the coin price of an item.
public class ItemData
{
    public int Price;
}
