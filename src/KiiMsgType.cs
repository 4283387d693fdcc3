/// <summary>
/// Two message kinds, AgreeUnLockHelp and SendReduceRiddleTime, numbered zero and one.
/// </summary>
public enum KiiMsgType
{
    AgreeUnLockHelp,
    SendReduceRiddleTime
}
