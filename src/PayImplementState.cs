/// <summary>
/// Three states, InitSuccess, InitFailue and Initing; InitSuccess is zero, the default.
/// </summary>
public enum PayImplementState
{
    InitSuccess,
    InitFailue,
    Initing,
}
