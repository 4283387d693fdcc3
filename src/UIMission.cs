using UnityEngine;

/// <summary>
/// The mission window, opened from the HUD's mission button: the current mission's progress and
/// reward; once reached, collect grants the reward and starts the next mission. RefreshReward
/// fills a reward cell for the reward windows too.
/// </summary>
public class UIMission : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("CollectBtn", () =>
        {
            MissionManager.Instance.CollectReward(GetChildComponent<Transform>("Reward"));
            OnShow();
        });
        AddCloseButton("CloseBtn");
        GetChildComponent<UILabel>("DoneLabel").text = Localization.Get("MissionAllDone");
    }

    public override void OnShow()
    {
        base.OnShow();
        MissionManager missions = MissionManager.Instance;
        bool available = missions.MissionAvailable();
        GetChildComponent<UILabel>("DoneLabel").gameObject.SetActive(!available);
        GetChildComponent<Transform>("Mission").gameObject.SetActive(available);
        if (available)
        {
            GetChildComponent<UILabel>("ProgressLabel").text = missions.GetCurMissionProgress() + "/" + missions.GetCurMissionTargetProgress();
            RefreshReward(GetChildComponent<Transform>("Reward"), missions.GetCurMissionRewards().Items[0]);
            GetChildComponent<UIButton>("CollectBtn").gameObject.SetActive(missions.GetCurMissionProgress() >= missions.GetCurMissionTargetProgress());
        }
    }

    /// <summary>
    /// Sets the cell's Icon sprite and Count label. A timed item shows its time limit ("30min" above
    /// 5, "2h" otherwise) instead of a count.
    /// </summary>
    public static void RefreshReward(Transform cell, GameRewards.RewardValue reward)
    {
        UISprite icon = UIToolkits.FindComponent<UISprite>(cell, "Icon");
        UILabel count = UIToolkits.FindComponent<UILabel>(cell, "Count");
        // Items show their own sprite; gold, pet points and gifts the sprite named after the kind.
        icon.spriteName = reward.Type == GameRewardType.Item ? reward.ItemId.ToString() : reward.Type.ToString();

        if (reward.TimeLimit > 5)
        {
            count.text = reward.TimeLimit + "min";
        }
        else if (reward.TimeLimit > 0)
        {
            count.text = reward.TimeLimit + "h";
        }
        else
        {
            count.text = "x" + reward.Value;
        }
    }
}
