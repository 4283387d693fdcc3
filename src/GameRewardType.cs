/// <summary>
/// Four reward kinds, Item, Gold, PetPoint and Gift, numbered zero to three.
/// </summary>
public enum GameRewardType
{
    Item,
    Gold,
    PetPoint,
    Gift
}
