/// <summary>
/// Four states in order None, Failed, LoginingToKii, Success; None is default.
/// </summary>
public enum SocialLoginState
{
    None,
    Failed,
    LoginingToKii,
    Success
}
