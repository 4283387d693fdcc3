/*
 * Launcher subclass whose factory override supplies the CookyApplication instance.
 */
using UnityEngine;

public class CookyAppLaucher : BaseAppLauncher
{
    protected override BaseApplication CreateApp()
    {
        return new CookyApplication();
    }
}
