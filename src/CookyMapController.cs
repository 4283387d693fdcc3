using System;
using System.Linq;
using System.Text;

/// <summary>
/// Map controller for this edition: swaps stage marker sprites for star counts and hard stages,
/// drives the egg effect when a stage opens, and toggles blocker markers.
/// </summary>
public class CookyMapController : MapController
{
    private UnityEngine.GameObject m_stageBrokeEffect;
    private UnityEngine.GameObject m_eggParticle;

    private bool m_isShowStageOpenEffect;

    public CookyMapController() {
        // The constructor registers this instance as the shared MapController, so the last one
        // constructed wins.
        MapController.Instance = (MapController)this;
        this.HeadYOffset = 6f;
        this.HeadZOffset = 4f;
        this.HeadXOffset = 0.0f;
    }

    public override void RefreshStageSprites(int stageNum, UnityEngine.Transform stageTrans) {
        base.RefreshStageSprites(stageNum, stageTrans);
        MeshAtlas meshAtlas =
            UIToolkits.FindComponent<MeshAtlas>(stageTrans, "Point");
        // StageStars is indexed from zero while stage numbers start at 1, so stage 1 reads
        // StageStars[0]; stageNum must be at least 1.
        int stage1 = LocalUser.Current.StageStars[stageNum - 1];
        // A stage listed in HardStages gets the "_hard" variant, e.g. 2 stars on a hard stage
        // gives "MapPointStar2_hard", otherwise "MapPointStar2".
        if (CapsConfig.HardStages.Count((Func<HardStage, bool>) (p => p.StageNum == stageNum)) == 0)
            meshAtlas.spriteName =
                (new StringBuilder("MapPointStar").Append(stage1)).ToString();
        else
            meshAtlas.spriteName =
                (new StringBuilder("MapPointStar").Append(stage1).Append("_hard")).ToString();
    }

    protected override void PlayStageDisplayEffect(int stage) {
        base.PlayStageDisplayEffect(stage);
        // The refresh and help prompt wait 0.5 seconds so they follow the base display effect
        // instead of starting with it.
        Timer.AddDelayFunc(0.5f,
            (Action) (() => {
                AudioController.Play("BoardOut");
                this.RefreshStage(stage);
                this.SetStageHelp(true);
            }));
    }

    /// <summary>
    /// A new egg particle is made on every area change and parented under the 3D map, starting
    /// hidden until a stage opens.
    /// </summary>
    public override void OnChangeMapArea(int index) {
        base.OnChangeMapArea(index);
        UnityEngine.GameObject original =
            (UnityEngine.GameObject) UnityEngine.Resources.Load("Effects/EggEffect");
        this.m_eggParticle =
            UnityEngine.Object.Instantiate((UnityEngine.Object) original) as UnityEngine.GameObject;
        this.m_eggParticle.transform.parent = this.m_map3DObj.transform;
        this.m_eggParticle.transform.localScale = UnityEngine.Vector3.one;
        this.m_eggParticle.transform.localPosition = UnityEngine.Vector3.zero;
        this.m_eggParticle.SetActive(false);
    }

    public override void OpenBlock() {
        base.OpenBlock();
        BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);
        UIWindow uiWindow =
            UIWindowManager.Singleton.CreateWindow<UIWindow>("UIFlash",
                UIWindowManager.Anchor.Center, false, true);
        uiWindow.ShowWindow();
    }

    protected override void RefreshCurrentBlocker(UnityEngine.Transform blocktrans,
        int blockStage, MapController.BlockerState state) {
        base.RefreshCurrentBlocker(blocktrans, blockStage, state);
        UnityEngine.Transform component1 = (UnityEngine.Transform) null;
        UnityEngine.Transform component2 = (UnityEngine.Transform) null;
        component2 =
            UIToolkits.FindComponent<UnityEngine.Transform>(blocktrans, "Point");
        // FindIndex returns -1 when no blocker matches, so num is then 0 and the lookup asks for
        // "Blocker0Passed"; matches give 1-based names.
        int num = CapsConfig.MapBlockers[this.m_curMapIndex]
            .FindIndex((Predicate<BlockerData>) (p => p.Stage == blockStage)) + 1;
        component1 =
            UIToolkits.FindComponent<UnityEngine.Transform>(this.m_curMapAreaObj.transform,
                (new StringBuilder("Blocker").Append(num).Append("Passed")).ToString());
        // Invisible hides both markers, Passed shows only the passed marker and hides the blocker
        // itself, Available shows only the point; other states leave everything as the base set
        // it.
        if (state == MapController.BlockerState.Invisible) {
            component2.gameObject.SetActive(false);
            component1.gameObject.SetActive(false);
        } else if (state == MapController.BlockerState.Passed) {
            component2.gameObject.SetActive(false);
            component1.gameObject.SetActive(true);
            blocktrans.gameObject.SetActive(false);
        } else {
            if (state != MapController.BlockerState.Available)
                return;
            component1.gameObject.SetActive(false);
            component2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// This only records the request and moves the particle; OnUpdate shows it on the next frame.
    /// The flag is set even when no particle exists, so OnUpdate logs the error.
    /// </summary>
    public override void ShowStageEffect(int num) {
        this.m_isShowStageOpenEffect = true;
        int indexFromStageNum = this.GetIndexFromStageNum(num);
        if (!((UnityEngine.Object) this.m_eggParticle != (UnityEngine.Object) null))
            return;
        this.m_eggParticle.transform.position =
            this.m_mapStages[indexFromStageNum].position;
    }

    protected override void OnUpdate() {
        if (this.m_isShowStageOpenEffect) {
            if ((UnityEngine.Object) this.m_eggParticle != (UnityEngine.Object) null) {
                this.m_eggParticle.gameObject.SetActive(true);
                // The particle stays visible for 3 seconds per request; the flag is cleared right
                // after, so each request starts one timer.
                Timer.AddDelayFunc(3f,
                    (Action) (() => { this.m_eggParticle.gameObject.SetActive(false); }));
            } else
                UnityEngine.Debug.LogError((object) "EggParticle is Null");

            this.m_isShowStageOpenEffect = false;
        }
    }
}
