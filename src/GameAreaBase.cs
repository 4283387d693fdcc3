using System.Collections.Generic;

// The board's storage shared by the live board (GameBlockArea) and the trial board (AIBlockArea).
public partial class GameArea
{
    public enum BlockAreaType
    {
        GameBlock,
        AIBlock,
    }

    public BlockAreaType type;
    public LinkedList<LogicBlock> m_capBlockFreeList = new LinkedList<LogicBlock>();
    public LogicBlock[,] m_blocks;
    public StageData PlayingStageData { get; set; }
    public GameRuntimeStatistics RuntimeStatistics { get; set; }

    Dictionary<TBlockColor, GameCounter> m_gameCounters = new Dictionary<TBlockColor, GameCounter>();

    public virtual void Collect(TBlockColor color, Position collectPos)
    {
    }

    // One counter per colour, made on first use.
    public GameCounter GetGameCounter(TBlockColor color)
    {
        GameCounter counter;
        if (!m_gameCounters.TryGetValue(color, out counter))
        {
            counter = new GameCounter();
            m_gameCounters.Add(color, counter);
        }
        return counter;
    }

    // Takes a block from the pool and puts it on the grid; the colour's board count goes up.
    public LogicBlock PlaceBlock(int x, int y, TBlockColor color)
    {
        LogicBlock block = m_capBlockFreeList.First.Value;
        m_capBlockFreeList.RemoveFirst();
        m_blocks[x, y] = block;
        GetGameCounter(color).currentCount++;
        return block;
    }

    public partial class SpecialCounter
    {
        public GameArea m_gameArea;
        public TSpecialBlock special;
        public int spaceCount;      // steps since the last drop
        public int currentCount;    // this special on the board
        public int lastDropStep;
        public bool genLastTime;    // whether the last due check dropped it
        public int destoryCount;
        public int nutIndex;
        public int dropDownCount;   // drops so far
        public int nut1;
        public int nut2;

        public SpecialCounter(GameArea gameArea, TSpecialBlock specialBlock)
        {
            m_gameArea = gameArea;
            special = specialBlock;
        }

        /// <summary>
        /// The special is due once `space` steps have passed since its last drop; the editor's
        /// colour rules (RelationshipGen) may still hold it back until a later step.
        /// </summary>
        public bool CheckDrop(int step, int space, SpecialEditorDropConfig editorConfig)
        {
            spaceCount = step - lastDropStep;
            if (spaceCount < space)
            {
                return false;
            }
            genLastTime = editorConfig == null || RelationshipGen(editorConfig);
            if (!genLastTime)
            {
                return false;
            }
            lastDropStep = step;
            spaceCount = 0;
            ++dropDownCount;
            ++currentCount;
            return true;
        }
    }
}
