/// <summary>
/// Derives from GameState without adding or overriding anything of its own.
/// </summary>
public class GameStateDefaultImpl : GameState
{
}
