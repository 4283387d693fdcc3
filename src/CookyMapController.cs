/*
 * Specializes the map controller for this skin: it picks star-count sprites for stage points, with
 * a separate set for hard stages, and toggles blocker markers by state. It also plays a
 * stage-opening particle. The particle is created on each map-area change, parented to the 3D map
 * and hidden. ShowStageEffect moves it to a stage and raises a flag, and the next OnUpdate shows
 * it and hides it again three seconds later. Sprite and blocker lookups find child objects by
 * name, so the scene hierarchy must keep those names.
 */
using System.Linq;
using UnityEngine;

public class CookyMapController : MapController
{
    private GameObject m_stageBrokeEffect;
    /// <summary>
    /// Created in OnChangeMapArea and null until then, which ShowStageEffect and OnUpdate both
    /// check before using it.
    /// </summary>
    private GameObject m_eggParticle;

    /// <summary>
    /// Set by ShowStageEffect and cleared by OnUpdate after one pass, so each request shows the
    /// particle once.
    /// </summary>
    private bool m_isShowStageOpenEffect;

    public CookyMapController() {
        // Registers this object as the shared MapController instance, so whichever controller is
        // constructed last is the one used.
        MapController.Instance = this;
        this.HeadYOffset = 6f;
        this.HeadZOffset = 4f;
        this.HeadXOffset = 0.0f;
    }

    public override void RefreshStageSprites(int stageNum, Transform stageTrans) {
        base.RefreshStageSprites(stageNum, stageTrans);
        MeshAtlas meshAtlas =
            UIToolkits.FindComponent<MeshAtlas>(stageTrans, "Point");
        // Stage numbers start at 1 while the star array is zero-based, so stage 5 reads
        // StageStars[4]. With 2 stars the sprite becomes MapPointStar2, or MapPointStar2_hard when
        // HardStages lists the stage.
        int stars = LocalUser.Current.StageStars[stageNum - 1];
        if (CapsConfig.HardStages.Count(p => p.StageNum == stageNum) == 0)
            meshAtlas.spriteName = "MapPointStar" + stars;
        else
            meshAtlas.spriteName = "MapPointStar" + stars + "_hard";
    }

    protected override void PlayStageDisplayEffect(int stage) {
        base.PlayStageDisplayEffect(stage);
        Timer.AddDelayFunc(0.5f,
            () => {
                AudioController.Play("BoardOut");
                this.RefreshStage(stage);
                this.SetStageHelp(true);
            });
    }

    public override void OnChangeMapArea(int index) {
        base.OnChangeMapArea(index);
        GameObject original = (GameObject) Resources.Load("Effects/EggEffect");
        // The new particle starts hidden and is parented to the 3D map with unit scale and zero
        // local offset.
        this.m_eggParticle = Object.Instantiate(original);
        this.m_eggParticle.transform.parent = this.m_map3DObj.transform;
        this.m_eggParticle.transform.localScale = Vector3.one;
        this.m_eggParticle.transform.localPosition = Vector3.zero;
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

    protected override void RefreshCurrentBlocker(Transform blocktrans,
        int blockStage, MapController.BlockerState state) {
        base.RefreshCurrentBlocker(blocktrans, blockStage, state);
        Transform point =
            UIToolkits.FindComponent<Transform>(blocktrans, "Point");
        // FindIndex is zero-based and marker names start at 1, so a blocker found at index 2 maps
        // to Blocker3Passed. A stage missing from the list gives -1 + 1 = 0.
        int num = CapsConfig.MapBlockers[this.m_curMapIndex]
            .FindIndex(p => p.Stage == blockStage) + 1;
        Transform passedMarker =
            UIToolkits.FindComponent<Transform>(this.m_curMapAreaObj.transform,
                "Blocker" + num + "Passed");
        if (state == MapController.BlockerState.Invisible) {
            point.gameObject.SetActive(false);
            passedMarker.gameObject.SetActive(false);
        } else if (state == MapController.BlockerState.Passed) {
            point.gameObject.SetActive(false);
            passedMarker.gameObject.SetActive(true);
            blocktrans.gameObject.SetActive(false);
        } else {
            // Any state other than the three handled ones leaves the point and the marker as they
            // are.
            if (state != MapController.BlockerState.Available)
                return;
            passedMarker.gameObject.SetActive(false);
            point.gameObject.SetActive(true);
        }
    }

    public override void ShowStageEffect(int num) {
        this.m_isShowStageOpenEffect = true;
        int indexFromStageNum = this.GetIndexFromStageNum(num);
        if (this.m_eggParticle == null)
            return;
        this.m_eggParticle.transform.position =
            this.m_mapStages[indexFromStageNum].position;
    }

    protected override void OnUpdate() {
        if (this.m_isShowStageOpenEffect) {
            if (this.m_eggParticle != null) {
                this.m_eggParticle.gameObject.SetActive(true);
                // The lambda reads the field when it runs, not when it is scheduled.
                Timer.AddDelayFunc(3f,
                    () => { this.m_eggParticle.gameObject.SetActive(false); });
            } else
                Debug.LogError("EggParticle is Null");

            this.m_isShowStageOpenEffect = false;
        }
    }
}
