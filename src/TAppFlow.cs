/// <summary>
/// Seven values: LoginScreen, Map, two more screens, then three GameMode_ variants.
/// </summary>
public enum TAppFlow
{
    LoginScreen,
    Map,
    ChallengeScreen,
    RiddleScreen,
    GameMode_Normal,
    GameMode_Challenge,
    GameMode_Riddle
}
