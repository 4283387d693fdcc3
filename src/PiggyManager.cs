public class PiggyManager
{
    public PiggyManager()
    {
    }
}
