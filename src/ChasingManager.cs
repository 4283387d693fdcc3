public class ChasingManager
{
    public ChasingManager()
    {
    }
}
