using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The application object (a plain class driven by BaseAppLauncher): game states, screen size,
/// background work and the per-frame updates.
/// </summary>
public class BaseApplication
{
    public static BaseApplication BaseSingleton { get; private set; }

    public BaseAppLauncher Launcher { get; set; }

    public State mCurGameState;

    protected float m_startAppTime;
    protected float m_playTime;

    // Background jobs whose done callback still has to run on the main loop.
    private List<KeyValuePair<Task, Action>> m_asyncJobs = new List<KeyValuePair<Task, Action>>();

    public int Width { get; private set; }

    public int Height { get; private set; }

    public bool IsWideMode
    {
        get { return (float)Width / Height > 0.6f; }
    }

    public BaseApplication()
    {
        BaseSingleton = this;
    }

    public virtual void Init()
    {
    }

    protected void CalcWH()
    {
        Width = Screen.width;
        Height = Screen.height;
    }

    protected virtual State DoCreateState(int state)
    {
        return null;
    }

    public void ChangeState(int state)
    {
        if (mCurGameState != null)
        {
            mCurGameState.Exit();
        }
        mCurGameState = DoCreateState(state);
        if (mCurGameState != null)
        {
            mCurGameState.Enter();
        }
    }

    /// <summary>
    /// Runs work on a worker thread; done runs on the main loop (in DoUpdate) once work has finished.
    /// An exception in work is logged and done still runs.
    /// </summary>
    public void RunAsync(Action work, Action done)
    {
        Task task = Task.Run(() =>
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        });
        m_asyncJobs.Add(new KeyValuePair<Task, Action>(task, done));
    }

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        return Launcher.StartCoroutine(routine);
    }

    protected static UnityEngine.Object Instantiate(UnityEngine.Object original)
    {
        return UnityEngine.Object.Instantiate(original);
    }

    protected static T Instantiate<T>(T original) where T : UnityEngine.Object
    {
        return UnityEngine.Object.Instantiate(original);
    }

    /// <summary>
    /// Seconds since the application was started (this session).
    /// </summary>
    public float GetSinglePlayTime()
    {
        return Time.realtimeSinceStartup - m_startAppTime;
    }

    protected virtual void DoUpdate()
    {
        for (int i = 0; i < m_asyncJobs.Count; i++)
        {
            if (m_asyncJobs[i].Key.IsCompleted)
            {
                Action done = m_asyncJobs[i].Value;
                m_asyncJobs.RemoveAt(i--);
                done();
            }
        }
        Timer.Update();
        if (mCurGameState != null)
        {
            mCurGameState.Update();
        }
    }

    protected virtual void DoFixedUpdate()
    {
    }

    public virtual void OnApplicationPause(bool pause)
    {
    }

    public virtual void OnApplicationQuit()
    {
    }

    // Entry points for the launcher (DoUpdate/DoFixedUpdate stay protected for the overrides).
    internal void Update()
    {
        DoUpdate();
    }

    internal void FixedUpdate()
    {
        DoFixedUpdate();
    }
}
