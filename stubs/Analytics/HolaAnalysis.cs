// Stand-in for the Hola analytics SDK (sends nothing; keeps what it was sent).
using System.Collections.Generic;

public class HolaAnalysis
{
    public static readonly HolaAnalysis Instance = new HolaAnalysis();

    // "<name>|<payload>" for each call, e.g. "T0F|[U:0`A:100^]".
    public static List<string> Events = new List<string>();

    // The SDK's id for this install: the stand-in has none.
    public string openId;

    public void onCreate() { Events.Add("onCreate|"); }

    public void track(string id) { Events.Add(id + "|"); }

    public void trackString(string id, string payload) { Events.Add(id + "|" + payload); }
}
