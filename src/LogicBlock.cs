// One piece of a board; pooled by GameArea and reused after Reset.
public class LogicBlock
{
    public virtual void Reset()
    {
    }
}
