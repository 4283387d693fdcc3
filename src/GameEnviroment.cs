using System;
using System.Collections.Generic;

/// <summary>
/// The build's settings, read once from the text resource "GameEnviroment" ("Key=Value" lines;
/// flags are 0 or 1).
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
        ConfigOperator settings = new ConfigOperator(ResourceManager.Singleton.LoadTextFile("GameEnviroment"));

        CurSkin = (SkinName)Enum.Parse(typeof(SkinName), settings.GetStringValue("CurSkin"));
        EditorChannel = (Channel)Enum.Parse(typeof(Channel), settings.GetStringValue("EditorChannel"));
        // Read by the crash reporter's setup, which runs before the start sets it again.
        ChannelName = GetChannelName();
        BuglyAppId = settings.GetStringValue("BuglyAppId");
        AppsFlyerKey = settings.GetStringValue("AppsFlyerKey");
        FacebookId = settings.GetStringValue("FacebookId");
        Currency = settings.GetStringValue("Currency");
        base64Str = settings.GetStringValue("base64Str");

        EnableGA = settings.GetIntValue("EnableGA") == 1;
        FastEnter = settings.GetIntValue("FastEnter") == 1;
        OffLineMode = settings.GetIntValue("OffLineMode") == 1;
        OpenUpltvCloud = settings.GetIntValue("OpenUpltvCloud") == 1;
        HoldingBannerInGame = settings.GetIntValue("HoldingBannerInGame") == 1;
        UseChallenge = settings.GetIntValue("UseChallenge") == 1;
        OpenPet = settings.GetIntValue("OpenPet") == 1;
        OpenSubscribe = settings.GetIntValue("OpenSubscribe") == 1;
        PurchaseExtraHeart = settings.GetIntValue("PurchaseExtraHeart") == 1;
        ABTestIncreaseIAP = settings.GetIntValue("ABTestIncreaseIAP") == 1;
        DisableRewardedVideoIntervalControll = settings.GetIntValue("DisableRewardedVideoIntervalControll") == 1;
        useLoginUI = settings.GetIntValue("useLoginUI") == 1;
        useMiniMap = settings.GetIntValue("useMiniMap") == 1;
        Develop = settings.GetIntValue("Develop") == 1;
        HideStore = settings.GetIntValue("HideStore");
        PurchaseRemoveAds = float.Parse(settings.GetStringValue("PurchaseRemoveAds"), System.Globalization.CultureInfo.InvariantCulture);

        foreach (SkinName skin in Enum.GetValues(typeof(SkinName)))
        {
            m_unityAnalyticsMap[skin] = new Dictionary<Channel, AnalyticsProject>();
            foreach (Channel channel in Enum.GetValues(typeof(Channel)))
                m_unityAnalyticsMap[skin][channel] = new AnalyticsProject { Name = skin.ToString(), Id = "" };
        }
    }

    public string GetChannelName()
    {
        return EditorChannel.ToString();
    }
}
