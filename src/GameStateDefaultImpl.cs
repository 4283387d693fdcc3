public class GameStateDefaultImpl : GameState
{
    public GameStateDefaultImpl()
    {
    }
}
