using System.Collections.Generic;

/// <summary>
/// Windows waiting to pop up on the map: the highest priority one (first queued among equals) pops
/// through the login state when the map is shown and no pop-up is open.
/// </summary>
public static class MapPopManager
{
    private static List<KeyValuePair<UIWindow, int>> s_queue = new List<KeyValuePair<UIWindow, int>>();

    public static void SetPopWindowInMap(UIWindow window, int priority)
    {
        s_queue.Add(new KeyValuePair<UIWindow, int>(window, priority));
    }

    public static void Update()
    {
        if (s_queue.Count == 0 || GlobalVars.CurAppFlow != TAppFlow.Map)
        {
            return;
        }
        State state = BaseApplication.BaseSingleton.mCurGameState;
        if (state.GetPopUpWindow() != null)
        {
            return;
        }
        int best = 0;
        for (int i = 1; i < s_queue.Count; i++)
        {
            if (s_queue[i].Value > s_queue[best].Value)
            {
                best = i;
            }
        }
        UIWindow window = s_queue[best].Key;
        s_queue.RemoveAt(best);
        state.PopUpWindow(window);
    }
}
