/// <summary>
/// Two states, Login and Game; Login is zero and the default.
/// </summary>
public enum StateEnum
{
    Login,
    Game
}
