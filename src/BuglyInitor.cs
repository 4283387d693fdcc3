/*
 * Sets up crash reporting with the Bugly agent, using the channel, version and app id from
 * GameEnviroment. Every setting is applied before InitWithAppId, and C# exception capture is
 * switched on only after it. Error-level logs are auto-reported, and the app keeps running after
 * an exception.
 */
using UnityEngine;

public class BuglyInitor
{
    public static void Init()
    {
        BuglyAgent.ConfigDebugMode(true);//开启debug
        // 配置当前渠道名及版本信息，设置渠道版本
        BuglyAgent.ConfigDefault(GameEnviroment.Instance.ChannelName, GameEnviroment.Instance.VersionString, null, 0);
        
        // 配置自动上报等级（仅对Unity3D刷新框架下的C#异常及Assert、Error、Exception日志有效）
        BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogError);
        
        // 配置是否自动退出应用（仅对Unity3D刷新框架下的C#异常有效）
        BuglyAgent.ConfigAutoQuitApplication(false);
        
        // 初始化SDK
        BuglyAgent.InitWithAppId(GameEnviroment.Instance.BuglyAppId);
        
        // 启用C#异常捕获上报功能（仅对Unity3D刷新框架下的C#异常有效）
        BuglyAgent.EnableExceptionHandler();
    }
}
