public class SubscribeManager
{
    public static SubscribeManager Instance;

    // The server's switch for the subscription offer. No server turns it off here, so the build's
    // GameEnviroment.OpenSubscribe alone decides.
    public bool ServerOpenFlag = true;

    public SubscribeManager()
    {
        Instance = this;
    }
}
