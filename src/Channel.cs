/// <summary>
/// Two channel values, GooglePlay and AppStore; GooglePlay is zero and default.
/// </summary>
public enum Channel
{
    GooglePlay,
    AppStore
}
