/*
 * Nested helper types for GameArea keep per-color block counts and gate special-block drops.
 * SpecialCounter.RelationshipGen reads each related color's GameCounter through
 * m_gameArea.GetGameCounter and allows a drop only when every configured destroy and
 * remaining-count rule is met. GameCounter turns each rise in totalDestoryCount into a matching
 * rise in destoryCount, and RelationshipGen zeroes that counter after allowing a drop. DelyGen
 * only carries data for a special block to be generated later at a cell.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameArea
{
    public partial class SpecialCounter
    {
        /// <summary>
        /// Stops at the first related color that blocks the drop. A positive destroy rule needs the
        /// game's destroy count to exceed it, so a rule of 5 blocks at 5 destroys and allows at 6.
        /// A positive left rule needs the current count to stay below it. An empty relation map
        /// allows the drop.
        /// </summary>
        bool RelationshipGen(SpecialEditorDropConfig editorConfig)
        {
            TBlockColor color = GameUitil.GetBlockColor(special);
            bool gen = true;
            foreach(KeyValuePair<TBlockColor, SpecialEditorDropConfig.RelationConfig> element in editorConfig.relation)
            {
                int ruleDestoryCount = element.Value.destoryCount;
                int ruleLeftCount = element.Value.leftCount;
                int gameDestoryCount = m_gameArea.GetGameCounter(element.Key).destoryCount;
                int gameCurrentCount = m_gameArea.GetGameCounter(element.Key).currentCount;
                if(ruleDestoryCount > 0 && gameDestoryCount <= ruleDestoryCount )
                {
                    gen = false;
                    break;

                }
                if( ruleLeftCount > 0 && gameCurrentCount >= ruleLeftCount)
                {
                    gen = false;
                    break;
                }
            }
            if (gen)
            {
                // Once the drop is allowed, each destroy count that passed its rule is zeroed, so
                // that color must again exceed its rule before the next drop.
                foreach (KeyValuePair<TBlockColor, SpecialEditorDropConfig.RelationConfig> element in editorConfig.relation)
                {
                    if(element.Value.destoryCount > 0)
                    {
                        if(m_gameArea.GetGameCounter(element.Key).destoryCount > element.Value.destoryCount)
                        {
                            m_gameArea.GetGameCounter(element.Key).destoryCount = 0;
                        }
                    }
                }
            }
            return gen;
        }

        /// <summary>
        /// Returns every counter to zero and clears genLastTime.
        /// </summary>
        public void Reset()
        {
            spaceCount = 0;
            currentCount = 0;
            lastDropStep = 0;
            genLastTime = false;
            destoryCount = 0;
            nutIndex = 0;
            dropDownCount = 0;
            nut1 = 0;
            nut2 = 0;
        }
    }

    public class GameCounter
    {
        public int currentCount;
        public int destoryCount;
        int m_totalDestoryCount;
        public GameCounter()
        {
            
        }
        /// <summary>
        /// The setter adds only increases to destoryCount: a change from 10 to 13 adds 3, while
        /// setting the same or a lower value leaves destoryCount as it is.
        /// </summary>
        public int totalDestoryCount {
            get
            {
                return m_totalDestoryCount; 
            }
            set
            {
                int pre = m_totalDestoryCount;
                m_totalDestoryCount = value;
                if (m_totalDestoryCount > pre)
                {
                    destoryCount += (m_totalDestoryCount - pre);
                }
            }
        }

        /// <summary>
        /// Setting totalDestoryCount to 0 never raises destoryCount, so the order of these three
        /// lines does not change the result.
        /// </summary>
        public void Reset()
        {
            currentCount = 0;
            destoryCount = 0;
            totalDestoryCount = 0;

        }
    }

    /// <summary>
    /// Plain data record for a special block to be generated later at grid cell x, y, with a flag
    /// and a time. It has no behavior of its own.
    /// </summary>
    public class DelyGen
    {
        public TSpecialBlock genSpecial;
        public GridFlag genFlag;
        public bool genInStopDroping;
        public float genTime;
        public int x;
        public int y;
    }


}
