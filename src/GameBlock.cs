// A piece of the live board, with its sprite and its slot among the stage's collect targets.
public class GameBlock : LogicBlock
{
    public int CollectIndex = -1;
    public UISprite m_blockSprite;

    public override void Reset()
    {
        base.Reset();
        CollectIndex = -1;
    }
}
