using UnityEngine;

/// <summary>
/// The scene's entry behaviour: creates the application in Awake and forwards Unity's messages to it.
/// </summary>
public abstract class BaseAppLauncher : MonoBehaviour
{
    private BaseApplication m_app;

    protected abstract BaseApplication CreateApp();

    void Awake()
    {
        m_app = CreateApp();
        m_app.Launcher = this;
        m_app.Init();
    }

    void Update()
    {
        m_app.Update();
    }

    void FixedUpdate()
    {
        m_app.FixedUpdate();
    }

    void OnApplicationPause(bool pause)
    {
        m_app.OnApplicationPause(pause);
    }

    void OnApplicationQuit()
    {
        m_app.OnApplicationQuit();
    }
}
