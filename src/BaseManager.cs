/// <summary>
/// Base of the reloadable managers.
/// </summary>
public class BaseManager
{
    public BaseManager()
    {
    }

    public virtual void Reload()
    {
    }
}
