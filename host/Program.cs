using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's input for the host: each typed line is one command.
/// </summary>
public static class HostCommands
{
    public static string Execute(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts.Length > 0 ? parts[0] : "")
        {
            case "click":
                if (!Engine.Click(arg))
                {
                    return "no such object: " + arg;
                }
                // One frame, so objects the click showed get their Start.
                Engine.Step();
                return "clicked " + arg;
            case "wait":
                float seconds;
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    return "wait <seconds>";
                }
                // The game's own clock (hearts, free periods, daily rewards, time limits) moves with the engine's, a second at a time.
                for (float left = seconds; left > 0; left -= 1)
                {
                    GlobalVars.TimeOffset += TimeSpan.FromSeconds(Math.Min(1, left));
                    Engine.Run(Math.Min(1, left));
                }
                return "waited " + arg + " s";
            case "type":
                string[] typed = arg.Split(new[] { ' ' }, 2);
                GameObject field = GameObject.Find(typed[0]);
                UIInput input = field != null ? field.GetComponent<UIInput>() : null;
                if (input == null)
                {
                    return "no input at: " + typed[0];
                }
                input.value = typed.Length > 1 ? typed[1] : "";
                return "typed " + input.value;
            case "network":
                Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                return "network " + (arg == "off" ? "off" : "on");
            case "pause":
                Engine.Pause(true);
                Engine.Run(0.1f);
                return "paused";
            case "resume":
                Engine.Pause(false);
                // Long enough for the game's 0.5 s wake-up check.
                Engine.Run(1);
                return "resumed";
            case "quit":
                Engine.Quit();
                return "quit";
            case "screen":
                return Screen();
            case "help":
                return "click <path> | type <path> <text> | wait <seconds> | network on|off | pause | resume | quit | screen | help";
            default:
                return "unknown command (help lists them)";
        }
    }

    /// <summary>
    /// Each active window under NGUIRootUI's anchors (the HUD included), the other objects under NGUIRootUI
    /// (the loading panel) and the windows on NGUIRootGameArea/Camera (the board), with their active objects:
    /// path, then a label's "text", a sprite's [name], a texture's <width>, an input's {value} and (button).
    /// </summary>
    public static string Screen()
    {
        StringBuilder text = new StringBuilder();
        string[] anchors = { "TopAnchor", "CenterAnchor", "BottomAnchor" };
        foreach (string parent in new[] { "NGUIRootUI/TopAnchor", "NGUIRootUI/CenterAnchor", "NGUIRootUI/BottomAnchor", "NGUIRootUI", "NGUIRootGameArea/Camera" })
        {
            GameObject parentObject = GameObject.Find(parent);
            if (parentObject == null)
            {
                continue;
            }
            foreach (Transform window in parentObject.transform)
            {
                if (window.gameObject.activeSelf && !(parent == "NGUIRootUI" && (Array.IndexOf(anchors, window.name) >= 0 || window.name == "CameraUI")))
                {
                    text.AppendLine("== " + window.name);
                    Describe(window, parent + "/" + window.name, text);
                }
            }
        }
        GameObject map = GameObject.Find("Map");
        if (map != null)
        {
            text.AppendLine("== Map");
            Describe(map.transform, "Map", text);
        }
        return text.ToString().TrimEnd();
    }

    static void Describe(Transform t, string path, StringBuilder text)
    {
        text.Append("  " + path);
        UILabel label = t.GetComponent<UILabel>();
        if (label != null)
        {
            text.Append(" \"" + (label.text ?? "").Replace("\n", "\\n") + "\"");
        }
        // Any component that draws a sprite (NGUI's UISprite, the map's atlas sprites) has a spriteName.
        foreach (Component component in t.gameObject.GetComponents<Component>())
        {
            var member = component.GetType().GetMember("spriteName");
            if (member.Length > 0)
            {
                object name = member[0] is System.Reflection.PropertyInfo p ? p.GetValue(component) : ((System.Reflection.FieldInfo)member[0]).GetValue(component);
                text.Append(" [" + name + "]");
            }
        }
        UITexture texture = t.GetComponent<UITexture>();
        if (texture != null && texture.mainTexture != null)
        {
            text.Append(" <" + texture.mainTexture.width + " px wide>");
        }
        UIInput input = t.GetComponent<UIInput>();
        if (input != null)
        {
            text.Append(" {" + input.value + "}");
        }
        if (t.GetComponent<UIButton>() != null)
        {
            text.Append(" (button)");
        }
        text.AppendLine();
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
            {
                Describe(child, path + "/" + child.name, text);
            }
        }
    }
}

public static class Program
{
    public static void Main()
    {
        Scene.Build();
        float lastProgress = -1;
        while ((Match3Application.Singleton == null || !Match3Application.Singleton.LoadingFinished)
            && Time.realtimeSinceStartup < 60 && !Engine.QuitRequested)
        {
            Engine.Step();
            // At most a frame a millisecond, so work the game hands to a worker thread gets real time.
            System.Threading.Thread.Sleep(1);
            if (Match3Application.LoadingProgress != lastProgress)
            {
                lastProgress = Match3Application.LoadingProgress;
                Console.WriteLine("Loading " + lastProgress + "%");
            }
        }
        Engine.Step();
        Console.WriteLine(HostCommands.Screen());

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() != "")
            {
                Console.WriteLine(HostCommands.Execute(line));
            }
        }
    }
}
