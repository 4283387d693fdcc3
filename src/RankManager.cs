public class RankManager
{
    public static RankManager Singleton;

    public RankManager()
    {
        Singleton = this;
    }

    // Ticked each frame after loading; there is no rank server to poll in this build.
    public void Update()
    {
    }
}
