/// <summary>
/// Pairs a stage number with its GameRewards in two public fields.
/// </summary>
public class HardStage
{
    public int StageNum;
    public GameRewards Rewards;
}
