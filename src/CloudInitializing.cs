// The cloud server's settings. Nothing in this build creates it, so Instance stays null.
public class CloudInitializing
{
    public static CloudInitializing Instance;

    public CloudServerType ServerType;
    public string Token;
}
