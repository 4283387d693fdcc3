/*
 * Routes the AdsAdapter calls to the LandeTroADS singleton; interstitials are refused, returning
 * false, while HasBuyRemoveAds or m_resumeAdOff is set.
 */
using System;

public class LandeTroAdapter : AdsAdapter
{
    public override void ShowBanner()
    {
        MBSingleton<LandeTroADS>.Instance.ShowBanner();
    }

    public override bool ShowInsertAD(bool flag, string adId)
    {
        if (HasBuyRemoveAds || m_resumeAdOff)
        {
            return false;
        }
        return MBSingleton<LandeTroADS>.Instance.ShowInterstitial(adId);
    }

    public override bool IsGiftAdAvailable(string adId)
    {
        return MBSingleton<LandeTroADS>.Instance.IsRewardedReady(adId);
    }

    public override void ShowGiftAd(Action onRewarded, string adId)
    {
        // When no rewarded ad is ready, onRewarded is never invoked and the caller gets no signal.
        if (IsGiftAdAvailable(adId))
        {
            MBSingleton<LandeTroADS>.Instance.ShowRewarded(adId, onRewarded);
        }
    }
}
