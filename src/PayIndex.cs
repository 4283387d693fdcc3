/// <summary>
/// Pay indexes of the products Initor registers (the Products resource names them).
/// </summary>
public enum PayIndex
{
    Coins1 = 1,
    Coins2,
    Coins3,
    Coins4,
    Coins5,
    Coins6,
    Vip,
}
