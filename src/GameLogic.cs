/*
 * Runtime data types for the match board. Position packs a grid cell into one int and marks
 * unusable positions with a sentinel x. GridSprites holds a cell's scene objects and destroys
 * them, GridData keeps per-cell game state that Clear resets, and ShowingNumberEffect clones a
 * label template and times a floating number. DelayProceedGrid and GameRuntimeStatistics are plain
 * field holders. Apart from Position's conversions, the cleanup and the number effect's timing,
 * these types carry no behavior and share no state.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Threading;


#region Runtime Data

/// <summary>
/// Position is a struct, so assignment copies it. Set, FromInt and MakeItUnAvailable change only
/// the instance they are called on.
/// </summary>
public struct Position
{
    public int x;
    public int y;
    
    public Position(int xPos, int yPos)
    {
        x = xPos;
        y = yPos;
    }
    public void Set(int xPos, int yPos)
    {
        x = xPos;
        y = yPos;
    }
    /// <summary>
    /// Packs the cell as y*10+x; for example, (3, 7) gives 73, and FromInt(73) gives x 3 and y 7.
    /// The round trip holds only for non-negative x from 0 to 9.
    /// </summary>
    public int ToInt()
    {
        return y * 10 + x;
    }
    public static int ToInt(int xPos, int yPos)
    {
        return yPos * 10 + xPos;
    }
    public void FromInt(int val)
    {
        x = val%10;
        y = val/10;
    }
    /// <summary>
    /// Gives the same result as FromInt but returns a new Position instead of changing one in
    /// place.
    /// </summary>
    public static Position CreatePosition(int val)
    {
        return new Position(val % 10, val / 10);
    }
    public bool Equals(Position p)
    {
        if (x == p.x && y == p.y)
            return true;
        return false;
    }
    /// <summary>
    /// Only x is checked against the -99999 sentinel, which matches MakeItUnAvailable because it
    /// sets only x and leaves y unchanged.
    /// </summary>
    public bool IsAvailable()
    {
        return x > -99999;
    }
    public void MakeItUnAvailable()
    {
        x = -99999;
    }
    /// <summary>
    /// Returns the squared Euclidean distance with no square root; for example, (0, 0) and (3, 4)
    /// give 25. It fits comparisons of closeness, not true lengths.
    /// </summary>
    public static int GetSqrtDistance(Position p1, Position p2)
    {
        return (p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y);
    }
    /// <summary>
    /// A static field of a struct type, so each read yields a copy and changing that copy leaves
    /// the shared sentinel intact.
    /// </summary>
    public static Position UnAvailablePos = new Position(-99999, -99999);
}

public class GridSprites
{
    public Transform trans;
    public UISprite layer0;
    public UISprite layer1;
    public UISprite layerFlash;
    public UISprite layer2;
    public Transform bigGrid;
    public UISprite layer4;

    public UISprite layer5;
    public Transform layerDoor;
    public GameObject portalFrom;
    public GameObject portalTo;

    public UISprite transporter;
    public GameObject specialExit;
    public Transform chocoMachine;
    public UISprite flowerBg;
    public List<UISprite> flowerImgs;

    public UISprite bottleImg;
    public Transform bottle;

    public Dictionary<TDirection, UISprite> ropes;

    /// <summary>
    /// Each object that is present is destroyed, and most fields are then set to null so a later
    /// call skips them.
    /// </summary>
    public void DestoryLayers()
    {
        if (layer0 != null)
        {
            UnityEngine.Object.Destroy(layer0.gameObject);
            layer0 = null;
        }
        if (layer1 != null)
        {
            UnityEngine.Object.Destroy(layer1.gameObject);
            layer1 = null;
        }
        if (layer2 != null)
        {
            UnityEngine.Object.Destroy(layer2.gameObject);
            layer2 = null;
        }
        if (bigGrid != null)
        {
            UnityEngine.Object.Destroy(bigGrid.gameObject);
            bigGrid = null;
        }
        if (layer4 != null)
        {
            UnityEngine.Object.Destroy(layer4.gameObject);
            layer4 = null;
        }
        if (layerFlash != null)
        {
            UnityEngine.Object.Destroy(layerFlash.gameObject);
            layerFlash = null;
        }
        if (portalFrom != null)
        {
            UnityEngine.Object.Destroy(portalFrom.gameObject);
            portalFrom = null;
        }

        if (portalTo != null)
        {
            UnityEngine.Object.Destroy(portalTo.gameObject);
            portalTo = null;
        }

        if (layer5 != null)
        {
            UnityEngine.Object.Destroy(layer5.gameObject);
        }
        if (layerDoor != null)
        {
            UnityEngine.Object.Destroy(layerDoor.gameObject);
        }
        if (transporter != null)
        {
            UnityEngine.Object.Destroy(transporter.gameObject);
            transporter = null;
        }
        if (specialExit != null)
        {
            UnityEngine.Object.Destroy(specialExit.gameObject);
            specialExit = null;
        }
        if (chocoMachine != null)
        {
            UnityEngine.Object.Destroy(chocoMachine.gameObject);
            chocoMachine = null;
        }
        if (flowerBg != null)
        {
            UnityEngine.Object.Destroy(flowerBg.gameObject);
            flowerBg = null;
        }
        if (bottle != null)
        {
            UnityEngine.Object.Destroy(bottle.gameObject);
            bottle = null;
        }

        if (ropes != null)
        {
            // Each rope entry passes its UISprite component to DestroyObject, and the ropes
            // dictionary itself is left in place.
            foreach (KeyValuePair<TDirection, UISprite> e in ropes)
            {
                UnityEngine.Object.DestroyObject(e.Value);
            }
        }

    }
}

// 特例：
// 1. 被移动时，与特殊物件的关系
// 2. 检测消除
public struct GridData
{
    public bool hasProcessThingsAround;     // 是否处理过周围的物品
    public BigGridData bigGridData;         // 包含大格子的格子需要记录在哪个大格子
    public Position bigGridAttachTo;        // 大格子的记录在局面上相应的位置

    public int hp;                          // 这个格子的血,每次撞击后就减一
    public int hitID;                       // 撞击ID，比如爆炸的时候设置，如果被撞到的时候
                                            // 相等，则撞到一次就hit，否则每撞一次hit一次
    public bool hasChangedByEat;            // 是否被吃了,吃一次之后颜色改变了
    public List<TBlockColor> flowerColor;        // 如果是花，颜色

    public TBlockColor gridColor;       // The color of grid which is used for chameleon special.


    public int IndirectionEatCount;         // 只有周边被吃掉IndirectionEatCount==2次的时候，这个物体才掉落,默认为0
    public HitType hitBy;

    public bool IsCollectTarget;            // 目标格子是否看的时候看目标数

    public int noActionStep;  //  记录制橙灰槽被多少步没有激活，暂时用于计时。
    public bool doorOpen;   // 门是否开着
    public int doorOpenRound;  // 开多久   4的时候开着，3的时候关着
    public int doorCloseRound; // 关多久   0的时候开着，其他的关着
    public int doorRound; // 现在在第几回合
    public bool doorChange;

    /// <summary>
    /// Resets the per-cell game state. flowerColor is emptied but kept, and gridColor and
    /// bigGridAttachTo keep their values. Because GridData is a struct, Clear must run on the
    /// stored element, not on a copy.
    /// </summary>
    public void Clear()
    {
        hasProcessThingsAround = false;
        bigGridData = null;

        hp = 0;
        hitID = 0;
        hasChangedByEat = false;
        if (flowerColor != null)
        {
            flowerColor.Clear();
        }
        IndirectionEatCount = 0;
        hitBy = HitType.None;
        IsCollectTarget = false;

        noActionStep = 0;

        doorOpen = false;
        doorOpenRound = 0;
        doorCloseRound = 0;
        doorRound = 0;
        doorChange = false;
    }
}

struct ShowingNumberEffect
{
    /// <summary>
    /// Must run before any other method, since every cached reference is null until then. It clones
    /// the template under the same parent with the same scale and caches the label and its three
    /// tweens.
    /// </summary>
    public void Init(GameObject numInstance)
    {
        GameObject instance = GameObject.Instantiate(numInstance) as GameObject;
        trans = instance.transform;
        trans.parent = numInstance.transform.parent;
        trans.localScale = numInstance.transform.localScale;
        label = trans.GetComponent<UILabel>();
        tweenAlpha = trans.GetComponent<TweenAlpha>();
        tweenPos = trans.GetComponent<TweenPosition>();
        tweenScale = trans.GetComponent<TweenScale>();
    }

    public void SetNumber(int num, int x, int y, TBlockColor color)
    {
        // Colors not listed keep whatever label color was set last.
        switch (color)
        {
            case TBlockColor.Purple:
                label.color = new Color(0.9009804f, 0.23039216f, 0.877451f);
                break;
            case TBlockColor.Green:
                label.color = new Color(0.07745098f, 0.92882353f, 0.29705882f);
                break;
            case TBlockColor.Blue:
                label.color = new Color(0.061764706f, 0.42078432f, 0.9519608f);
                break;
            case TBlockColor.Yellow:
                label.color = new Color(0.9529412f, 0.8901961f, 0.26666668f);
                break;
            case TBlockColor.Red:
                label.color = new Color(0.9019608f, 0.22352941f, 0.30588236f);
                break;
            case TBlockColor.Cyan:
                label.color = new Color(0.16078432f, 0.8156863f, 0.8235294f);
                break;
            case TBlockColor.NotInUse:
                label.color = new Color(0.9372549f, 0.57254905f, 0.12549019f);
                break;
            case TBlockColor.Bee:
            case TBlockColor.WenXiang:
                label.color = new Color(0.39f, 0.39f, 0.39f);
                break;
            case TBlockColor.None:
            case TBlockColor.Nut1:
            case TBlockColor.Nut2:
                label.color = new Color(1, 1, 1);
                break;
        }
        trans.gameObject.SetActive(true);
        // The label rises 30 units: with x 100 and y 200 it moves from (100, -200) to (100, -170).
        // y is negated because grid rows grow downward while local y grows upward.
        tweenPos.from = new Vector3(x, -y, 0);
        tweenPos.to = new Vector3(x, -(y - 30), 0);
        tweenPos.ResetToBeginning();
        tweenAlpha.ResetToBeginning();
        tweenScale.ResetToBeginning();
        tweenPos.Play(true);
        tweenAlpha.Play(true);
        tweenScale.Play(true);
        label.text = num.ToString();
        trans.localPosition = new Vector3(x, -y, -90-30);
        // IsEnd measures elapsed time from this moment. As a struct field, the value is kept only
        // if the call was made on the stored instance.
        startTime = Timer.millisecondNow();
    }

    /// <summary>
    /// Hides the label and restores the font size to 28, undoing any earlier SetFontSize.
    /// </summary>
    public void SetFree()
    {
        trans.gameObject.SetActive(false);
        label.fontSize = 28;
    }

    public bool IsEnd()
    {
        // The alpha tween's duration is in seconds, so it is scaled to milliseconds: a 0.8
        // duration ends after 800 ms. The position and scale tweens are not checked.
        return (Timer.millisecondNow() - startTime) > tweenAlpha.duration * 1000;
    }
    public void SetFontSize(int size)
    {
        label.fontSize = size;
    }

    UILabel label;
    TweenAlpha tweenAlpha;
    TweenPosition tweenPos;
    TweenScale tweenScale;
    Transform trans;

    long startTime;
}


/// <summary>
/// Data record for a grid cell whose processing waits until startTime, with the block involved and
/// an optional position it was bombed from.
/// </summary>
class DelayProceedGrid
{
    public int      x;
    public int      y;
    public float    startTime;
    public bool     bProceeThingsAround;
    public LogicBlock block;
    public Position bombedPos; // 炸了某位置周围的格子（若为null则自己在爆炸）
}

#endregion

#region 统计



/// <summary>
/// 实时统计
/// </summary>
public class GameRuntimeStatistics
{
    //无步数玩家没有必要统计：没得选，无奖励玩家没有统计
    //直给道具的玩家没有
    //发道具的都有统计
    public int noCollectStepCount;//连续无集合点步数
    /// <summary>
    /// Every field is a public value defaulting to zero, so each new instance, such as the one made
    /// in each area's constructor, starts all counters at zero.
    /// </summary>
    public int wrongMoveCount;   // 不合法操作次数
    public int wrongMoveTotalCount; // 不合法操作次数
    public int noBombStepCount;  // 连续无爆炸步数
    public int wrongClickCount;  // 误触次数
    public int missBombStepCount;// 错过爆炸步数
    public int getBombCount;     // 获得爆炸数量
    public int getBombKeepCount;     // 获得爆炸数量 且没用过
    public float thinkTime;      // 思考时间
    public float dropEndTime;//第一次掉落结束时间

    public int addStepCount;     // 加步次数
    public int startStep;//原始步数
    public int useStep;//使用步数
    public int addStep;//使用添加的步数
    public int useItemCount;     // 使用道具数  //就是用过几次道具


    #region 金钱
    /// <summary>
    /// Coin counts are ints while payment totals are floats; the start and end pairs are stored
    /// separately and no difference is computed here.
    /// </summary>
    public int startCoins;                    // 闯关前玩家持有道具数目
    public float startPayments;   // 启动总付费
    public float endPayments;     // 过关/失败后总付费
    public int startPaymentCount; // 过关/失败后总付费次数
    public int endPaymentCount;   // 过关/失败付费总次数
    public int endCoins;                      // 闯关后玩家剩余金币数目
    public int costCoins;                     // 使用道具需要的金币数
    #endregion

}

#endregion
