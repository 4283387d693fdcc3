/*
 * Holds static settings shared across the game and fills them from configuration. InitVersionCode
 * writes the client version number, the version string and the GA version into the GameEnviroment
 * instance according to the current skin, and for one skin also according to the editor channel.
 * Init reads the guide rewards and the stages that open the lucky draw, gift and fail-video
 * features. InitBuildConfig parses comma-separated coin tables and map-area end positions. Until
 * these methods run, fields keep their declared defaults, and the array fields stay null.
 */
using System;
using System.Collections.Generic;

public class CustomConfig
{
    public static string ProjectCode = "ComeOnCooky";
    public static float LukyDrawStartSpeed = 800f;
    public static float LuckyDrawAccelerate = -80;
    /// <summary>
    /// The default of 25 holds only until Init replaces it with the configured value.
    /// </summary>
    public static int OpenLuckyDrawStage = 25;
    public static int OpenGiftStage = 0;
    public static int OpenFailWatchVideoStage = 0;

    public static int DrawCoin = 70;

    public static readonly string BeeEatEffect = "MilkPotbrokenEffect";

    /// <summary>
    /// Filled by Init, which appends to it, so the list grows with each call.
    /// </summary>
    public static List<GameRewards> GuideRewards = new List<GameRewards>();

    /// <summary>
    /// Null until InitBuildConfig finds a non-empty CoinBase value, then one integer per
    /// comma-separated entry.
    /// </summary>
    public static int[] CoinBase;
    public static int[] CoinExtra;

    public CustomConfig() {
    }

    public static void InitVersionCode() {
        // Each skin gets a fixed set of three version values. For CandyWorld, the GooglePlay
        // editor channel selects a different set.
        if (GameEnviroment.Instance.CurSkin == SkinName.Official) {
            GameEnviroment.Instance.clientVersionNumber = 833935;
            GameEnviroment.Instance.VersionString = "833935";
            GameEnviroment.Instance.GAVersion = "8.3.3935";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.CandyWorld) {
            if (GameEnviroment.Instance.EditorChannel == Channel.GooglePlay) {
                GameEnviroment.Instance.clientVersionNumber = 8400000;
                GameEnviroment.Instance.VersionString = "8400000";
                GameEnviroment.Instance.GAVersion = "8.40.0000";
            } else {
                GameEnviroment.Instance.clientVersionNumber = 1003115;
                GameEnviroment.Instance.VersionString = "1003115";
                GameEnviroment.Instance.GAVersion = "1.0.3115";
            }
        } else if (GameEnviroment.Instance.CurSkin == SkinName.FishCrush) {
            GameEnviroment.Instance.clientVersionNumber = 782000;
            GameEnviroment.Instance.VersionString = "782000";
            GameEnviroment.Instance.GAVersion = "7.8.2000";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.CookieBlast) {
            GameEnviroment.Instance.clientVersionNumber = 190000;
            GameEnviroment.Instance.VersionString = "190000";
            GameEnviroment.Instance.GAVersion = "1.9.0000";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.DessertCrush) {
            GameEnviroment.Instance.clientVersionNumber = 822;
            GameEnviroment.Instance.VersionString = "8.2.2";
            GameEnviroment.Instance.GAVersion = "8.2.2";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.JewelMania) {
            GameEnviroment.Instance.clientVersionNumber = 805000;
            GameEnviroment.Instance.VersionString = "805000";
            GameEnviroment.Instance.GAVersion = "8.0.5000";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.CandyMania) {
            GameEnviroment.Instance.clientVersionNumber = 140;
            GameEnviroment.Instance.VersionString = "1.4.0";
            GameEnviroment.Instance.GAVersion = "1.4.0";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.FarmCrush) {
            GameEnviroment.Instance.clientVersionNumber = 154;
            GameEnviroment.Instance.VersionString = "1.5.4";
            GameEnviroment.Instance.GAVersion = "1.5.4";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam) {
            GameEnviroment.Instance.clientVersionNumber = 128;
            GameEnviroment.Instance.VersionString = "128";
            GameEnviroment.Instance.GAVersion = "1.2.8";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.FruitBlast) {
            GameEnviroment.Instance.clientVersionNumber = 124;
            GameEnviroment.Instance.VersionString = "1.2.4";
            GameEnviroment.Instance.GAVersion = "1.2.4";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.JewelCrush) {
            GameEnviroment.Instance.clientVersionNumber = 825;
            GameEnviroment.Instance.VersionString = "8.2.5";
            GameEnviroment.Instance.GAVersion = "8.2.5";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.ToyCrush) {
            GameEnviroment.Instance.clientVersionNumber = 822;
            GameEnviroment.Instance.VersionString = "8.2.2";
            GameEnviroment.Instance.GAVersion = "8.2.2";
        } else if (GameEnviroment.Instance.CurSkin == SkinName.BillingCrush) {
            GameEnviroment.Instance.clientVersionNumber = 113;
            GameEnviroment.Instance.VersionString = "1.1.3";
            GameEnviroment.Instance.GAVersion = "1.1.3";
        } else {
            // A skin that matches no branch returns here with the version fields left untouched.
            if (GameEnviroment.Instance.CurSkin != SkinName.JewelTemple)
                return;
            GameEnviroment.Instance.clientVersionNumber = 823;
            GameEnviroment.Instance.VersionString = "8.2.3";
            GameEnviroment.Instance.GAVersion = "8.2.3";
        }
    }

    public static void Init(ConfigOperator config) {
        // Splits on '|' and drops empty pieces, so a value like 'a||b|' yields two reward strings.
        // CapsConfig.TranslateStrToRewards converts each piece.
        string[] strArray = config.GetStringValue("GuideRewards").Split
            (new string[1] {
                "|"
            }, StringSplitOptions.RemoveEmptyEntries);
        for (int index = 0; index < strArray.Length; ++index)
            CustomConfig.GuideRewards.Add(CapsConfig.TranslateStrToRewards(strArray[index]));
        // These three assignments overwrite the field defaults with whatever the config returns.
        CustomConfig.OpenLuckyDrawStage = config.GetIntValue("OpenLuckyDrawStage");
        CustomConfig.OpenGiftStage = config.GetIntValue("OpenGiftStage");
        CustomConfig.OpenFailWatchVideoStage = config.GetIntValue("OpenFailWatchVideoStage");
    }

    public static void InitBuildConfig(ConfigOperator config) {
        string coinBase = config.GetStringValue("CoinBase");
        // A missing or empty value skips this block and keeps any earlier CoinBase array.
        // Otherwise a new array replaces it, so '10,20,30' gives three entries.
        if (!string.IsNullOrEmpty(coinBase)) {
            string[] strArray = coinBase.Split(',');
            CustomConfig.CoinBase = new int[strArray.Length];
            for (int index = 0; index < CustomConfig.CoinBase.Length; ++index)
                CustomConfig.CoinBase[index] = strArray[index].ToInt();
        }

        string coinExtra = config.GetStringValue("CoinExtra");
        // Same parsing as CoinBase, applied to the CoinExtra key.
        if (!string.IsNullOrEmpty(coinExtra)) {
            string[] strArray = coinExtra.Split(',');
            CustomConfig.CoinExtra = new int[strArray.Length];
            for (int index = 0; index < CustomConfig.CoinExtra.Length; ++index)
                CustomConfig.CoinExtra[index] = strArray[index].ToInt();
        }

        string mapAreaEndPosZ = config.GetStringValue("MapAreaEndPosZ");
        // With no value the method ends here, and MapAreaEndPoszArray keeps its previous contents.
        if (string.IsNullOrEmpty(mapAreaEndPosZ))
            return;
        string[] posZArray = mapAreaEndPosZ.Split(',');
        CapsConfig.MapAreaEndPoszArray = new float[posZArray.Length];
        for (int index = 0; index < CapsConfig.MapAreaEndPoszArray.Length; ++index)
            CapsConfig.MapAreaEndPoszArray[index] = Convert.ToSingle(posZArray[index], System.Globalization.CultureInfo.InvariantCulture);
    }
}
