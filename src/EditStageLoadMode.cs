/// <summary>
/// Two load modes, Normal and TestB; Normal is zero, the default.
/// </summary>
public enum EditStageLoadMode
{
    Normal,
    TestB
}
