// The string form is used in DB keys and sprite names; the number in "ItemName{n}" keys.
public enum PurchasedItem
{
    None = 0,
    Item_AddOneHeart = 1,
    Item_Hearts = 2,
    Item_Challenge = 3,
    Item_InfiniteHeart = 4,
    ItemPreGame_AddEatColor = 5,
    ItemDrawChance = 6
}
