/// <summary>
/// Base class whose Reload does nothing until a subclass overrides it.
/// </summary>
public class BaseManager
{
    public virtual void Reload()
    {
    }
}
