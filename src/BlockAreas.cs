/// <summary>
/// 逻辑块的存储
/// </summary>
public class GameBlockArea : GameArea
{
    /// <summary>
    /// Sets up a pool of 100 GameBlock instances in the inherited free list, each reset as it is
    /// added, then creates stage data, a GameBlock grid of BlockCountX by BlockCountY cells, the
    /// area type tag and a zeroed statistics object.
    /// </summary>
    public GameBlockArea()
    {
        for (int i = 0; i < 100; ++i)
        {
            LogicBlock block = new GameBlock();
            m_capBlockFreeList.AddLast(block);
            block.Reset();
        }
        PlayingStageData = StageData.CreateStageData();
       

        // The grid's element type is GameBlock here, not LogicBlock as in AIBlockArea, so the cast
        // in Collect can find a GameBlock at a cell.
        m_blocks = new GameBlock[GameLogic.BlockCountX, GameLogic.BlockCountY];
        type = GameArea.BlockAreaType.GameBlock ;
        RuntimeStatistics = new GameRuntimeStatistics();
    }


    // 收集
    public override void Collect(TBlockColor color, Position collectPos)
    {
        // A None color is ignored outright, before the cell is even read.
        if (color == TBlockColor.None)
        {
            return;
        }
        // If the cell holds nothing or a block that is not a GameBlock, the cast gives null and
        // cindex stays -1, so only the color-specific branches below can act.
        GameBlock b = m_blocks[collectPos.x,collectPos.y] as GameBlock;
        int cindex = -1;
        if(b != null)
        {
            cindex = b.CollectIndex;
        }

        // Jelly, the two combo colors, Flower and Stone are handled first whatever the cell holds;
        // any other color is collected only when the block has a collect index.
        if (color == TBlockColor.Jelly)
        {
            GameLogic.Singleton.HitJelly(collectPos);
        }
        else if (color == TBlockColor.ColorBomb_ColorBomb)
        {
            GameLogic.Singleton.TriggerCollect(TBlockColor.ColorBomb_ColorBomb, "Ex_ColorToColor", collectPos);
        }
        else if (color == TBlockColor.Bomb_Bomb)
        {
            GameLogic.Singleton.BombExplodeEffect(collectPos, 3, 4, true);
            GameLogic.Singleton.TriggerCollect(TBlockColor.Bomb_Bomb, "Ex_BombToBomb", collectPos);
        }
        else if( color == TBlockColor.Flower )
        {
            // The flower background at the cell is hidden before the collect is triggered, so the
            // grid no longer shows it once it is collected.
            GameLogic.Singleton.m_gridBackImage[collectPos.x, collectPos.y].flowerBg.gameObject.SetActive(false);
            GameLogic.Singleton.TriggerCollect(TBlockColor.Flower, "Flower", collectPos);
        }
        else if( color == TBlockColor.Stone )
        {
            GameLogic.Singleton.AddProgress(CapsConfig.EatStonePoint, collectPos.x, collectPos.y);
            GameLogic.Singleton.TriggerCollect(TBlockColor.Stone, "StoneInbottle", collectPos);
            GameLogic.Singleton.AddGridParticleEffect("StoneEffect", "Stone", collectPos, 0);
        }
        else if(cindex > -1)
        {

            // Colors ordered below ColorBomb take a sprite name built from the stage's collect
            // color at this index; for example, a collect color whose ToInt is 3 gives "Item3".
            if (color < TBlockColor.ColorBomb)
            {
                GameLogic.Singleton.AddCollect(collectPos.x, collectPos.y, cindex, "Item"+ PlayingStageData.CollectColors[cindex].ToInt(), collectPos);
            }
            else if(color == TBlockColor.ColorBubble)
            {
                GameLogic.Singleton.AddCollect(collectPos.x, collectPos.y, cindex, "ColorBubble", collectPos);
            }
            else
            {
                // b cannot be null here, because cindex is above -1 only when a GameBlock was
                // found, so its current sprite name can be read directly.
                GameLogic.Singleton.AddCollect(collectPos.x, collectPos.y, cindex,b.m_blockSprite.spriteName, collectPos); // lazy design, include MI4, wx_dandelion
            }
        }
    }
}

/// <summary>
/// AI操作的时候使用，保存一个局面上的行动
/// </summary>
public class AIBlockArea : GameArea
{
    /// <summary>
    /// Builds the same pool, stage data, grid and statistics as GameBlockArea, but with plain
    /// LogicBlock instances and the AIBlock type tag.
    /// </summary>
    public AIBlockArea()
    {
        for (int i = 0; i < 100; ++i)
        {
            LogicBlock block = new LogicBlock();
            m_capBlockFreeList.AddLast(block);
            block.Reset();
        }
        PlayingStageData = StageData.CreateStageData();


        m_blocks = new LogicBlock[GameLogic.BlockCountX, GameLogic.BlockCountY];
        type = GameArea.BlockAreaType.AIBlock ;
        RuntimeStatistics = new GameRuntimeStatistics();
    }

    // 收集
    public override void Collect(TBlockColor color, Position collectPos)
    {
        // Collects made outside the Playing game state are dropped, so actions taken at other
        // times do not count.
        if (GameLogic.Singleton.GetGameFlow() != TGameFlow.EGameState_Playing)
            return;

        if (color == TBlockColor.None)
        {
            return;
        }
        // Only the color is passed on: the AI area records no position, collect index or effects.
        GameLogic.Singleton.AICollect(color);
    }
}
