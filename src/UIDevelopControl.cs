/*
 * Developer panel whose buttons rewrite local player state and settings from text inputs: stage
 * progress with stars, map area jumps, coins, pet points, hard score, the full-screen ad interval,
 * the A/B stage mode, the mission, and toggles for FTUE and auto stage jump. Most handlers return
 * early on an empty input, parse it with ToInt, then write LocalUser, GlobalVars or DB. The
 * stage-progress handler also clears and uploads cloud user data and moves the map, and the
 * clear-data button erases server and local data, then quits. OnShow syncs the toggle sprites to
 * their flags, and OnHide starts the map FTUE when it is enabled.
 */
using System;

public class UIDevelopControl : UIWindow
{
    private UnityEngine.Transform m_adTrans;

    private ZYMobileADS.AdPlatform m_currentAdPlatform;

    public override void OnCreate()
    {
        base.OnCreate();

        m_adTrans = GetChildComponent<UnityEngine.Transform>("AdPanel");

        AddChildComponentMouseClick("CancelBtn", () => LoginState.Instance.ClosePopUpWindow());

        // Sets progress so the entered stage becomes the next playable one. Input 10 with 2 stars
        // gives 9 finished stages and StageAvailableCount 10; stages 0 to 8 get score 99999 and 2
        // stars, and the rest get 0. Stars above 3 are capped at 3.
        AddChildComponentMouseClick("OKBtn4",
            () =>
            {
                var inputStage = GetChildComponent<UIInput>("StageTxt1");
                var inputStar = GetChildComponent<UIInput>("StarNum");
                if (string.IsNullOrEmpty(inputStage.value)) return;
                if (string.IsNullOrEmpty(inputStar.value)) return;

                var targetStar = Math.Min(3, inputStar.value.ToInt());
                var targetStage = inputStage.value.ToInt() - 1;

                // Entering stage 13 or lower (targetStage 12 or less) resets the gift guide keys
                // to closed, no progress and reward not taken.
                if (targetStage <= 12)
                {
                    DB.SetInt("GiftGuidStage", (int) GiftGuideState.Closed);
                    DB.SetInt("GiftGuidProgress", 0);
                    DB.SetInt("GetGiftGuidReward", 0);
                }

                LocalUser.Current.FinishedStageCount = Math.Min(CapsConfig.TotalStageCount, targetStage);
                // At the last stage nothing further unlocks, so the available count equals the
                // finished count instead of the finished count plus one.
                if (LocalUser.Current.FinishedStageCount == CapsConfig.TotalStageCount)
                    LocalUser.Current.StageAvailableCount = LocalUser.Current.FinishedStageCount;
                else
                    LocalUser.Current.StageAvailableCount = LocalUser.Current.FinishedStageCount + 1;
                // From here targetStage holds the available stage, which the map move below uses.
                targetStage = LocalUser.Current.StageAvailableCount;
                for (var i = 0; i < CapsConfig.TotalStageCount; i++)
                    if (i < LocalUser.Current.FinishedStageCount)
                    {
                        LocalUser.Current.StageScores[i] = 99999;
                        LocalUser.Current.StageStars[i] = targetStar;
                    }
                    else
                    {
                        LocalUser.Current.StageScores[i] = 0;
                        LocalUser.Current.StageStars[i] = 0;
                    }
                // FTUE progress is marked up to the finished count as well, and all changed values
                // are persisted before the upload.
                LocalUser.Current.StageFTUEFinished = LocalUser.Current.FinishedStageCount;
                DB.SetIntArray("StageStars", LocalUser.Current.StageStars);
                DB.SetIntArray("StageScores", LocalUser.Current.StageScores);
                DB.SetInt("StageAvailableCount", LocalUser.Current.StageAvailableCount);
                DB.SetInt("FinishedStageCount", LocalUser.Current.FinishedStageCount);
                GlobalVars.CurStageNum = LocalUser.Current.StageAvailableCount;
                CloudLoginManager.Instance.CurrentUser.ClearCustomerData(false);
                CloudLoginManager.Instance.UploadUserData(null, null);
                // The map area is resolved from the available stage, then the map switches to that
                // area and scrolls to the stage.
                var mapIndex = MapController.Instance.GetMapAreaIndex(targetStage);
                ArchivementManager.Instance.RefreshArchivement();
                MapController.Instance.ChangeMapArea(mapIndex, true);
                MapController.Instance.MoveToStage(targetStage, null);
                inputStage.value = string.Empty;
                LoginState.Instance.ClosePopUpWindow();
            });
        AddChildComponentMouseClick("OKBtn1",
            () =>
            {
                var input = GetChildComponent<UIInput>("StageTxt");
                if (string.IsNullOrEmpty(input.value)) return;
                var usrInput = input.value.ToInt();
                if (usrInput <= 1) usrInput = 1;
                // Map areas hold StagesPerArea (40) stages each; input is clamped from 1 to
                // TotalStageCount / StagesPerArea, and area 2 starts at stage 41.
                var maxInput = CapsConfig.TotalStageCount / MapController.StagesPerArea;
                if (maxInput < usrInput) usrInput = maxInput;
                // Areas are zero-based, so input 3 opens area index 2 and moves to stage 2 *
                // StagesPerArea + 1.
                MapController.Instance.ChangeMapArea(usrInput - 1, true);
                MapController.Instance.MoveToStage((usrInput - 1) * MapController.StagesPerArea + 1, null);
            });
        AddChildComponentMouseClick("OKBtn2",
            () =>
            {
                var input = GetChildComponent<UIInput>("GoldTxt");
                if (string.IsNullOrEmpty(input.value)) return;
                var goldNumer = input.value.ToInt();
                PaymentManager.GetInstance().AddCoins(goldNumer, true);
                input.value = string.Empty;
            });
        AddChildComponentMouseClick("OKBtn3",
            () =>
            {
                var input = GetChildComponent<UIInput>("PetPointTxt");
                if (string.IsNullOrEmpty(input.value)) return;
                var petPoint = input.value.ToInt();
                PetManager.Singleton.AddPetPoint(petPoint);
                input.value = string.Empty;
            });
        AddChildComponentMouseClick("OKBtn5",
            () =>
            {
                var input = GetChildComponent<UIInput>("HardScoreTxt");
                if (string.IsNullOrEmpty(input.value)) return;
                var score = input.value.ToInt();
                LocalUser.Current.HardScore = score;
                // The hard score is saved with SetFloat under the HardScore key.
                DB.SetFloat("HardScore", LocalUser.Current.HardScore);
                input.value = string.Empty;
            });
        AddChildComponentMouseClick("OKBtn6",
            () =>
            {
                var input = GetChildComponent<UIInput>("AdSpaceTxt");
                if (string.IsNullOrEmpty(input.value)) return;
                // The interval changes only GlobalVars and is not written to DB.
                GlobalVars.ShowFullScreenADInterval = input.value.ToInt();
                input.value = string.Empty;
            });

        AddChildComponentMouseClick("TestABtn",
            () =>
            {
                // Test A and Test B differ only in the stored ABTest value and the stage load
                // mode; both then rebuild and load the current stage data.
                GlobalVars.ABTest = 0;
                DB.SetInt("ABTest", GlobalVars.ABTest);
                GlobalVars.StageMode = EditStageLoadMode.Normal;
                GlobalVars.CurStageData = StageData.CreateStageData();
                GlobalVars.CurStageData.LoadCurrentStage();
                LoginState.Instance.ClosePopUpWindow();
            });
        AddChildComponentMouseClick("TestBBtn",
            () =>
            {
                GlobalVars.ABTest = 1;
                GlobalVars.StageMode = EditStageLoadMode.TestB;
                DB.SetInt("ABTest", GlobalVars.ABTest);
                GlobalVars.CurStageData = StageData.CreateStageData();
                GlobalVars.CurStageData.LoadCurrentStage();
                LoginState.Instance.ClosePopUpWindow();
            });
        AddChildComponentMouseClick("FtueOpen",
            () =>
            {
                // Flips GlobalVars.UseFTUE; OnHide reads the flag to start the map FTUE.
                GlobalVars.UseFTUE = !GlobalVars.UseFTUE;
                if (GlobalVars.UseFTUE)
                {
                    GetChildComponent<UIButton>("FtueOpen").normalSprite = "BtnCheck";
                }
                else
                {
                    GetChildComponent<UIButton>("FtueOpen").normalSprite = "BtnCheckDisable";
                }
            });
        AddChildComponentMouseClick("OKBtn7",
            () =>
            {
                var input = GetChildComponent<UIInput>("MissionTxt");
                // The mission input is parsed with ToInt and passed to ChangeMission as is.
                var quest = input.value.ToInt();
                MissionManager.Instance.ChangeMission(quest);
            });

        AddChildComponentMouseClick("ClearDataBtn",
            () =>
            {
                // ShowConfirm gets two callbacks: the first closes this window; the second clears
                // the server user, and only in that call's completion deletes all local DB keys,
                // saves and quits.
                UIMessageBox.ShowConfirm("clear your server progress?", true, () => { LoginState.Instance.ClosePopUpWindow(); }, () =>
                {
                    CloudStore.Instance.CurrentUser.Clear(() =>
                    {
                        DB.DeleteAll();
                        DB.Save();
                        UnityEngine.Application.Quit();
                    }, null);
                },"Cancel","OK","UIMessageTitle");
            }
            );
        AddChildComponentMouseClick("OKBtn8",
               () =>
               {
                   var input = GetChildComponent<UIInput>("ChallengeDay");
                   DateTime dt = DateTime.MinValue;
                   // Text that does not parse does nothing; a parsed date only logs the challenge
                   // stage string for that day.
                   if (DateTime.TryParse(input.value, out dt))
                   {
                       UnityEngine.Debug.Log(ChallengeManager.GetChallengeStageStr(dt));
                   }
               });
        AddChildComponentMouseClick("OpenAutoJumpBtn",
               () =>
               {
                   // Same toggle pattern as FtueOpen, using the switch-on and switch-off sprites
                   // that OnShow also uses.
                   GlobalVars.AutoJumpStage = !GlobalVars.AutoJumpStage;
                   if (GlobalVars.AutoJumpStage)
                   {
                       GetChildComponent<UIButton>("OpenAutoJumpBtn").normalSprite = "switch-on";
                   }
                   else
                   {
                       GetChildComponent<UIButton>("OpenAutoJumpBtn").normalSprite = "switch-off";
                   }
               });
    }

    /// <summary>
    /// Redraws both toggle sprites from the current flags on each show.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        if (GlobalVars.UseFTUE)
        {
            GetChildComponent<UIButton>("FtueOpen").normalSprite = "Radio_Open";
        }
        else
        {
            GetChildComponent<UIButton>("FtueOpen").normalSprite = "Radio_Close";
        }
        if (GlobalVars.AutoJumpStage)
        {
            GetChildComponent<UIButton>("OpenAutoJumpBtn").normalSprite = "switch-on";
        }
        else
        {
            GetChildComponent<UIButton>("OpenAutoJumpBtn").normalSprite = "switch-off";
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        // Closing the panel with FTUE on starts the map FTUE, so a change made with the FtueOpen
        // toggle takes effect on hide.
        if (GlobalVars.UseFTUE)
        {
            MapController.Instance.StartMapFtue();
        }
    }
}
