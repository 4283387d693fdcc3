// Stand-in for NGUI's EventDelegate (not the real NGUI): a callback list entry.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    EventDelegate(Callback call)
    {
        mCallback = call;
    }

    // Replaces the list's callbacks with this one.
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        Add(list, callback);
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        list.Add(new EventDelegate(callback));
    }

    // Runs a copy of the list, so callbacks may change it while it runs.
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            del.mCallback();
        }
    }
}
