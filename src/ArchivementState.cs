public enum ArchivementState
{
    Doing,
    CanGetReward,
    Rewarded
}
