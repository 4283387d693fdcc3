// Stand-in for NGUI's EventDelegate (not the real NGUI): a callback list entry.
using System;
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
        }
    }

    // Replaces the list's callbacks with this one.
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        return Add(list, callback);
    }

    // Adds the callback unless it is already there.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate existing = list.Find(d => d.mCallback == callback);
        if (existing != null)
        {
            return existing;
        }
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    // Runs a copy of the list, so callbacks may change it while it runs.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }
}
