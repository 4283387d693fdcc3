// First-time tutorials. Nothing creates it in this build, so Instance stays null and no FTUE runs.
public class FtueManager
{
    public class Ftue
    {
        public FtueType ftueType;
    }

    public static FtueManager Instance;

    public Ftue CurrentFtue;

    // True when the tutorials' data must be loaded again; there is no tutorial data here.
    public static bool IsNeedReload()
    {
        return false;
    }

    public void InitFtue()
    {
    }

    public bool HasFtue()
    {
        return CurrentFtue != null;
    }
}
