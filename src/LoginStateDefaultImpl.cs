/// <summary>
/// The login (map side) state the application creates for StateEnum.Login.
/// </summary>
public class LoginStateDefaultImpl : LoginState
{
    /// <summary>
    /// Entering the map side builds the colour mask and the HUD (EnterLoading skips what exists).
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        Match3Application.Singleton.EnterLoading();
    }
}
