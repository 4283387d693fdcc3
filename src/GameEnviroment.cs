using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The build's settings, read once from the text resource "GameEnviroment" ("Key=Value" lines;
/// flags are 0 or 1). A missing key keeps the default written here.
/// </summary>
public class GameEnviroment
{
    // The value type of m_unityAnalyticsMap: the analytics project of a skin on a channel.
    public class AnalyticsProject
    {
        public string Name;
        public string Id;
    }

    private static GameEnviroment s_instance;

    public static GameEnviroment Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GameEnviroment();
                // Needs Instance set: it reads the skin and channel through it.
                CustomConfig.InitVersionCode();
            }
            return s_instance;
        }
    }

    public SkinName CurSkin;
    public Channel EditorChannel;

    // Set by CustomConfig.InitVersionCode for the skin.
    public int clientVersionNumber { get; set; }
    public string VersionString { get; set; }
    public string GAVersion { get; set; }

    public string ChannelName { get; set; }

    public string BuglyAppId;
    public string AppsFlyerKey;
    public string FacebookId;
    public string Currency;
    public string base64Str;

    public bool EnableGA;
    // Skips the cloud, payment and most managers at start.
    public bool FastEnter;
    public bool OffLineMode;
    public bool OpenUpltvCloud;
    public bool HoldingBannerInGame;
    public bool UseChallenge;
    public bool OpenPet;
    public bool OpenSubscribe;
    public bool PurchaseExtraHeart;
    public bool ABTestIncreaseIAP;
    public bool DisableRewardedVideoIntervalControll;
    public bool useLoginUI;
    public bool useMiniMap;
    // The developer setting: the develop button in the settings window and the in-game counters.
    public bool Develop;

    public bool UseShaderEffects { get; set; }
    // 0 on low-memory devices, else 1 (set at start).
    public int EffectLevel { get; set; } = 1;
    public int HideStore;
    // Total purchases (in the store's currency) from which ads are removed.
    public float PurchaseRemoveAds;

    public Dictionary<SkinName, Dictionary<Channel, AnalyticsProject>> m_unityAnalyticsMap =
        new Dictionary<SkinName, Dictionary<Channel, AnalyticsProject>>();

    private GameEnviroment()
    {
        TextAsset asset = Resources.Load<TextAsset>("GameEnviroment");
        ConfigOperator settings = new ConfigOperator(asset != null ? asset.text : "");

        CurSkin = (SkinName)Enum.Parse(typeof(SkinName), Text(settings, "CurSkin", "Official"));
        EditorChannel = (Channel)Enum.Parse(typeof(Channel), Text(settings, "EditorChannel", "GooglePlay"));
        // Read by the crash reporter's setup, which runs before the start sets it again.
        ChannelName = GetChannelName();
        BuglyAppId = Text(settings, "BuglyAppId", "");
        AppsFlyerKey = Text(settings, "AppsFlyerKey", "");
        FacebookId = Text(settings, "FacebookId", "");
        Currency = Text(settings, "Currency", "USD");
        base64Str = Text(settings, "base64Str", "");

        EnableGA = Flag(settings, "EnableGA", true);
        FastEnter = Flag(settings, "FastEnter", false);
        OffLineMode = Flag(settings, "OffLineMode", false);
        OpenUpltvCloud = Flag(settings, "OpenUpltvCloud", false);
        HoldingBannerInGame = Flag(settings, "HoldingBannerInGame", false);
        UseChallenge = Flag(settings, "UseChallenge", false);
        OpenPet = Flag(settings, "OpenPet", true);
        OpenSubscribe = Flag(settings, "OpenSubscribe", true);
        PurchaseExtraHeart = Flag(settings, "PurchaseExtraHeart", false);
        ABTestIncreaseIAP = Flag(settings, "ABTestIncreaseIAP", false);
        DisableRewardedVideoIntervalControll = Flag(settings, "DisableRewardedVideoIntervalControll", false);
        useLoginUI = Flag(settings, "useLoginUI", true);
        useMiniMap = Flag(settings, "useMiniMap", false);
        Develop = Flag(settings, "Develop", false);
        HideStore = Flag(settings, "HideStore", false) ? 1 : 0;
        PurchaseRemoveAds = float.Parse(Text(settings, "PurchaseRemoveAds", "10"), System.Globalization.CultureInfo.InvariantCulture);

        foreach (SkinName skin in Enum.GetValues(typeof(SkinName)))
        {
            m_unityAnalyticsMap[skin] = new Dictionary<Channel, AnalyticsProject>
            {
                { Channel.GooglePlay, new AnalyticsProject { Name = skin.ToString(), Id = "" } }
            };
        }
    }

    public string GetChannelName()
    {
        return EditorChannel.ToString();
    }

    private static string Text(ConfigOperator settings, string key, string def)
    {
        string value = settings.GetStringValue(key);
        return value == "" ? def : value;
    }

    private static bool Flag(ConfigOperator settings, string key, bool def)
    {
        return Text(settings, key, def ? "1" : "0") == "1";
    }
}
