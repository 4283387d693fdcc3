/// <summary>
/// Two named states, Doing and CanGetReward; Doing is the default, zero.
/// </summary>
public enum ArchivementState
{
    Doing,
    CanGetReward,
}
