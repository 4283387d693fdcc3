public class TreeManager
{
    public TreeManager()
    {
    }
}
