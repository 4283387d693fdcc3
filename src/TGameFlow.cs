/// <summary>
/// Three outcomes: EGameState_Playing as default, EGameState_Win and EGameState_Lose.
/// </summary>
public enum TGameFlow
{
    EGameState_Playing,
    EGameState_Win,
    EGameState_Lose,
}
