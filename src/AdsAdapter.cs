using System;

/// <summary>
/// The game's ad interface (GlobalVars.Ads). This base has no ad SDK behind it: it never has an ad
/// to show. SDK adapters (LandeTroAdapter) override the members.
/// </summary>
public class AdsAdapter
{
    public bool HasBuyRemoveAds { get; set; }

    // Set while a purchase runs, so the billing dialog's pause/resume does not bring up an interstitial.
    protected bool m_resumeAdOff;

    public virtual void ShowBanner()
    {
    }

    /// <summary>
    /// Shows an interstitial; true only when one was shown. The flag's meaning is not visible from
    /// the callers (true when the lucky draw opens, false elsewhere); no adapter uses it.
    /// </summary>
    public virtual bool ShowInsertAD(bool flag, string adId)
    {
        return false;
    }

    public virtual bool IsGiftAdAvailable(string adId)
    {
        return false;
    }

    /// <summary>
    /// Shows a rewarded ad; onRewarded runs after it was watched.
    /// </summary>
    public virtual void ShowGiftAd(Action onRewarded, string adId)
    {
    }

    /// <summary>
    /// A value the ad network configured for adId; defaultValue when it has none.
    /// </summary>
    public virtual T GetAdData<T>(string adId, T defaultValue, string key)
    {
        return defaultValue;
    }

    public void SetResumeAdOff(bool off)
    {
        m_resumeAdOff = off;
    }
}
