/// <summary>
/// The stage window opened from a map stage point: the stage GlobalVars.CurStageNum with its
/// collect targets; play spends a heart and enters the stage (without a heart, UINoMoreHearts
/// goes on to it once one is got).
/// </summary>
public class UIStageTarget : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("PlayBtn", OnPlay);
        AddCloseButton("CloseBtn");
    }

    public override void OnShow()
    {
        base.OnShow();
        StageData stageData = StageData.CreateStageData();
        stageData.LoadCurrentStage();
        string targets = "";
        for (int i = 0; i < stageData.CollectColors.Length; i++)
        {
            targets += (i > 0 ? " " : "") + stageData.CollectColors[i] + ":" + stageData.CollectCount[i];
        }
        GetChildComponent<UILabel>("StageLabel").text = GlobalVars.CurStageNum.ToString();
        GetChildComponent<UILabel>("TargetLabel").text = targets;
    }

    // No heart is needed while a free-heart period runs (EnterStage spends none then).
    public void OnPlay()
    {
        if (!HeartManager.CanUseHeart() && !HeartManager.IsFreeHeart())
        {
            UINoMoreHearts.ClickedStageNumber = GlobalVars.CurStageNum;
            BaseApplication.BaseSingleton.mCurGameState.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>());
            return;
        }
        BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
        HeartManager.EnterStage();
        GlobalVars.CurAppFlow = TAppFlow.GameMode_Normal;
        Match3Application.Singleton.ChangeState((int)StateEnum.Game);
    }
}
