using System;
using System.Collections.Generic;

/// <summary>
/// Named countdowns on the local clock (GlobalVars.TimeNow). Each running countdown keeps its end
/// time (ticks) in DB under "CountDown_" + key; the running keys are listed in "CountDownKeys".
/// </summary>
public class CountDownManager
{
    public enum CountDownType
    {
        Local,
    }

    const string KeysKey = "CountDownKeys";
    const string EndKeyPrefix = "CountDown_";

    public static CountDownManager Instance { get; private set; }

    Dictionary<string, DateTime> m_endTimes = new Dictionary<string, DateTime>();

    public CountDownManager()
    {
        Instance = this;
    }

    public void Load()
    {
        m_endTimes.Clear();
        foreach (string key in DB.GetString(KeysKey).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            m_endTimes[key] = new DateTime(DB.GetLong(EndKeyPrefix + key));
        }
    }

    public void StartCountDown(string key, int seconds, CountDownType type)
    {
        DateTime end = GlobalVars.TimeNow.AddSeconds(seconds);
        m_endTimes[key] = end;
        DB.SetLong(EndKeyPrefix + key, end.Ticks);
        SaveKeys();
    }

    /// <summary>
    /// True while the countdown key is still running.
    /// </summary>
    public bool CountDown(string key, CountDownType type)
    {
        return GetLeftTime(key) > TimeSpan.Zero;
    }

    /// <summary>
    /// Time left as "hh:mm:ss" ("00:00:00" when the countdown is not running).
    /// </summary>
    public string GetCountDownStr(string key, CountDownType type)
    {
        TimeSpan left = GetLeftTime(key);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    /// <summary>
    /// Drops the countdowns that have ended, from memory and DB.
    /// </summary>
    public void Update()
    {
        List<string> ended = new List<string>();
        foreach (KeyValuePair<string, DateTime> kv in m_endTimes)
        {
            if (kv.Value <= GlobalVars.TimeNow)
            {
                ended.Add(kv.Key);
            }
        }
        foreach (string key in ended)
        {
            m_endTimes.Remove(key);
            DB.DeleteKey(EndKeyPrefix + key);
        }
        if (ended.Count > 0)
        {
            SaveKeys();
        }
    }

    // Zero when the countdown is not running or has ended.
    TimeSpan GetLeftTime(string key)
    {
        DateTime end;
        if (!m_endTimes.TryGetValue(key, out end) || end <= GlobalVars.TimeNow)
        {
            return TimeSpan.Zero;
        }
        return end - GlobalVars.TimeNow;
    }

    void SaveKeys()
    {
        DB.SetString(KeysKey, string.Join(",", m_endTimes.Keys));
    }
}
