/// <summary>
/// Two reasons, None as the default zero and StepLimit as one.
/// </summary>
public enum TGameFailReason
{
    None,
    StepLimit,
}
