/// <summary>
/// The end of a stage: won or not; retry opens the stage window again, close goes back to the map.
/// </summary>
public class UIRetry : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("RetryBtn", () =>
        {
            GameState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIStageTarget>());
        });
        AddChildComponentMouseClick("CloseBtn", () => GameState.Instance.BackToMap());
    }

    public override void OnShow()
    {
        base.OnShow();
        bool won = GameLogic.Singleton.GetGameFlow() == TGameFlow.EGameState_Win;
        GetChildComponent<UILabel>("ResultLabel").text = Localization.Get(won ? "StageClear" : "StageFailed");
    }
}
