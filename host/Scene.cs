using UnityEngine;

/// <summary>
/// Builds the scene's root objects the game looks up, then adds the launcher (which starts the game).
/// </summary>
public static class Scene
{
    public static void Build()
    {
        GameObject uiRoot = new GameObject("NGUIRootUI");
        AddChild(uiRoot, "CameraUI").AddComponent<Camera>();
        AddChild(uiRoot, "TopAnchor");
        AddChild(uiRoot, "CenterAnchor");
        GameObject bottom = AddChild(uiRoot, "BottomAnchor");
        // The in-game banner area CookyApplication shows when HoldingBannerInGame is set.
        GameObject banner = AddChild(bottom, "BannerBar");
        AddChild(banner, "BannerBar").AddComponent<UISprite>();
        banner.SetActive(false);

        GameObject gameArea = new GameObject("NGUIRootGameArea");
        UIRoot root = gameArea.AddComponent<UIRoot>();
        root.manualHeight = 1136;
        root.maximumHeight = 1136;
        root.minimumHeight = 640;
        AddChild(gameArea, "Camera").AddComponent<Camera>();

        new GameObject("Main").AddComponent<CookyAppLaucher>();
    }

    static GameObject AddChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
