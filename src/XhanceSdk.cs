/*
 * Wraps the Adsforce SDK's Android Java class through Unity's AndroidJavaClass bridge, as a
 * singleton built by the static constructor. Calls do nothing off Android. Java-side exceptions
 * are caught and logged, not rethrown.
 */
using System;
using UnityEngine;

public class XhanceSdk
{
    public static XhanceSdk Instance;

    /// <summary>
    /// Stays null until a call on Android creates it. Once it is set, init returns early, so the
    /// Java initSdk runs at most once after the class has been resolved.
    /// </summary>
    private AndroidJavaClass _plugin;

    static XhanceSdk()
    {
        if (Instance == null)
        {
            Instance = new XhanceSdk();
        }
        else
        {
            throw new Exception("init XhanceSdk error!");
        }
    }

    public void init(string appid, string token, string url, string version)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        // A repeat init after a successful class lookup is ignored, even if it passes different
        // arguments.
        if (_plugin != null)
        {
            return;
        }
        try
        {
            _plugin = new AndroidJavaClass("com.adsforce.sdk.AdsforceSdk");
            // The SDK receives the Android Application object, obtained from
            // UnityPlayer.currentActivity, followed by the four strings.
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject application = currentActivity.Call<AndroidJavaObject>("getApplication");
            _plugin.CallStatic("initSdk", application, appid, token, url, version);
        }
        catch (Exception e)
        {
            // If the class lookup succeeded before the failure, _plugin stays set, and later init
            // calls return without retrying.
            Debug.LogError(e);
        }
    }

    public void googlePayWithProductPrice(string price, string currency, string productid, string productType)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        if (_plugin != null)
        {
            return;
        }
        try
        {
            _plugin = new AndroidJavaClass("com.adsforce.sdk.AdsforceSdk");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject application = currentActivity.Call<AndroidJavaObject>("getApplication");
            _plugin.CallStatic("googlePayWithProductPrice", price, currency, productid, productType);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
}
