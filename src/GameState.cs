using UnityEngine;

/// <summary>
/// Inside a stage: the map is hidden, the game area shows the board of GlobalVars.CurStageNum
/// and the HUD shows only its main menu.
/// </summary>
public class GameState : State
{
    public static GameState Instance;

    public GameState()
    {
        Instance = this;
    }

    public override void Enter()
    {
        base.Enter();
        MapUI.Instance.HideMap();
        GameObject gameArea = Match3Application.Singleton.LoadGameArea();
        gameArea.SetActive(true);
        new GameLogic(gameArea);
        HudManager.Instance.JustShowMainMenu();
        if (GlobalVars.UseMusic)
        {
            GameLogic.Singleton.PlayMusic();
        }
        if (GameEnviroment.Instance.Develop)
        {
            UIWindowManager.Singleton.GetUIWindow<UIDevTipInGame>().ShowWindow();
        }
    }

    public override void Exit()
    {
        GameLogic.Singleton.Destroy();
        Match3Application.Singleton.LoadGameArea().SetActive(false);
        if (UIWindowManager.Singleton.IsVisible<UIDevTipInGame>())
        {
            UIWindowManager.Singleton.GetUIWindow<UIDevTipInGame>().HideWindow();
        }
        base.Exit();
    }

    public override void Update()
    {
        base.Update();
        GameLogic.Singleton.Update();
    }

    // A won hard stage shows its rewards first (they lead on to UIRetry); any other end shows UIRetry.
    public void PopUpGameEndUI()
    {
        if (GameLogic.Singleton.GetGameFlow() == TGameFlow.EGameState_Win && CapsConfig.GetHardStage(GlobalVars.CurStageNum) != null)
        {
            PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIDevilRewards>());
        }
        else
        {
            PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIRetry>());
        }
    }

    // confirm: ask first; the game is paused while asking.
    public void PopUpQuitGameUI(bool confirm)
    {
        if (!confirm)
        {
            BackToMap();
            return;
        }
        GameLogic.Singleton.PauseGame();
        UIMessageBox.ShowConfirm("QuitStageTip", true, () => GameLogic.Singleton.ResumeGame(), BackToMap, "Cancel", "OK", "UIMessageTitle");
    }

    /// <summary>
    /// Closes the stage's windows and leaves for the map (as the login window's play does). A stage
    /// left unwon before its first move gives its heart back.
    /// </summary>
    public void BackToMap()
    {
        ClosePopUpWindow(true);
        if (GameLogic.Singleton.GetGameFlow() != TGameFlow.EGameState_Win && GameLogic.Singleton.m_gameArea.RuntimeStatistics.useStep == 0)
        {
            HeartManager.ExitStageRecoverHeart();
        }
        Match3Application.Singleton.ChangeState((int)StateEnum.Login);
        UILogin.EnterGame(null);
    }
}
