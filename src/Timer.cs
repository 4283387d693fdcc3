using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Delayed calls on the application's clock (run by Update from BaseApplication.DoUpdate) and
/// simple tick logging.
/// </summary>
public static class Timer
{
    private class DelayFunc
    {
        public float DueTime;
        public Action Callback;
    }

    private static List<DelayFunc> s_delayFuncs = new List<DelayFunc>();
    private static Dictionary<int, float> s_tickers = new Dictionary<int, float>();

    public static void AddDelayFunc(float seconds, Action callback)
    {
        if (callback == null)
        {
            return;
        }
        s_delayFuncs.Add(new DelayFunc { DueTime = GetSysTimeSinceStartUp() + seconds, Callback = callback });
    }

    /// <summary>
    /// Runs the due callbacks in the order they fall due; a callback added meanwhile waits for the
    /// next Update.
    /// </summary>
    public static void Update()
    {
        float now = GetSysTimeSinceStartUp();
        List<DelayFunc> due = s_delayFuncs.FindAll(f => f.DueTime <= now);
        s_delayFuncs.RemoveAll(f => f.DueTime <= now);
        foreach (DelayFunc f in due.OrderBy(d => d.DueTime))
        {
            f.Callback();
        }
    }

    public static float GetSysTimeSinceStartUp()
    {
        return Time.realtimeSinceStartup;
    }

    public static long millisecondNow()
    {
        return (long)(Time.realtimeSinceStartup * 1000);
    }

    public static void StartTicker(int id)
    {
        s_tickers[id] = GetSysTimeSinceStartUp();
    }

    public static void LogTick(int id, string label)
    {
        float start;
        if (s_tickers.TryGetValue(id, out start))
        {
            Debug.Log("[Tick " + id + "] " + label + ": " + Math.Round((GetSysTimeSinceStartUp() - start) * 1000) + " ms");
        }
    }
}
