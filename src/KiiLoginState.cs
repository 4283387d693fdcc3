/// <summary>
/// Three login states: NotLogin as default, then LoginSuccess and OffLine.
/// </summary>
public enum KiiLoginState
{
    NotLogin,
    LoginSuccess,
    OffLine
}
