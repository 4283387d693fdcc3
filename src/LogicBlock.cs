// One piece of a board; pooled by GameArea and reused after Reset.
public class LogicBlock
{
    public TBlockColor color;

    public virtual void Reset()
    {
    }
}
