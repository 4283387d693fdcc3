public class ServerFlag
{
    public ServerFlag()
    {
    }
}
