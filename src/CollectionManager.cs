public class CollectionManager
{
    public CollectionManager()
    {
    }
}
