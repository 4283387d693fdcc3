// Stand-in for the LandeTro ads SDK (shows no ads; keeps the calls it got).
using System;
using System.Collections.Generic;
using UnityEngine;

public class LandeTroADS : MonoBehaviour
{
    // "Method:arg" for each call ("Method" alone when it has no argument), e.g. "ShowInterstitial:wakeUp".
    public static List<string> Calls = new List<string>();

    public void onPause() { Calls.Add("onPause"); }

    public void onResume() { Calls.Add("onResume"); }

    public void onDestory() { Calls.Add("onDestory"); }

    public void ShowBanner() { Calls.Add("ShowBanner"); }

    // The stand-in always has a rewarded ad ready.
    public bool IsRewardedReady(string adId)
    {
        Calls.Add("IsRewardedReady:" + adId);
        return true;
    }

    // The ad "plays" at once and completes.
    public void ShowRewarded(string adId, Action onCompleted)
    {
        Calls.Add("ShowRewarded:" + adId);
        onCompleted();
    }

    public bool ShowInterstitial(string adId)
    {
        Calls.Add("ShowInterstitial:" + adId);
        return true;
    }
}
