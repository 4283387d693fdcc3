/// <summary>
/// Four values, TryToBuy, Buy, NoHeartQuit and OpenMall, numbered zero to three.
/// </summary>
public enum PayScores
{
    TryToBuy,
    Buy,
    NoHeartQuit,
    OpenMall
}
