using System;

/// <summary>
/// A stage's rules: its step limit and collect targets. Read from the stage table Config/Stages
/// (Config/StagesB in the TestB stage mode), one line per stage:
/// "&lt;stage&gt; &lt;step limit&gt; &lt;Colour:Count,...&gt; [&lt;special drops&gt;]" with TBlockColor names; the
/// line "*" holds the rules of every stage not listed. A special drop is
/// "Special:every n steps[:Colour:destroyed:left...]" (the editor's colour rules), ',' between them.
/// </summary>
public class StageData
{
    public int StageNum;
    // 0 means no step limit.
    public int StepLimit;
    // Collect target i: collect CollectCount[i] pieces of CollectColors[i].
    public TBlockColor[] CollectColors;
    public int[] CollectCount;
    // Special drop i: DropSpecials[i] is due every DropSpaces[i] steps, held back by DropConfigs[i].
    public TSpecialBlock[] DropSpecials;
    public int[] DropSpaces;
    public SpecialEditorDropConfig[] DropConfigs;

    // Empty until LoadCurrentStage.
    public static StageData CreateStageData()
    {
        return new StageData();
    }

    // Reads the rules of the stage being played (GlobalVars.CurStageNum).
    public void LoadCurrentStage()
    {
        StageNum = GlobalVars.CurStageNum;
        string[] row = null;
        string[] defaultRow = null;
        foreach (string[] cols in CapsConfig.ReadRows(GlobalVars.StageMode == EditStageLoadMode.TestB ? "Config/StagesB" : "Config/Stages"))
        {
            if (cols[0] == "*")
            {
                defaultRow = cols;
            }
            else if (cols[0].ToInt() == StageNum)
            {
                row = cols;
            }
        }
        row = row ?? defaultRow;
        StepLimit = row[1].ToInt();
        string[] targets = row[2].Split(',');
        CollectColors = new TBlockColor[targets.Length];
        CollectCount = new int[targets.Length];
        for (int i = 0; i < targets.Length; i++)
        {
            string[] target = targets[i].Split(':');
            CollectColors[i] = (TBlockColor)Enum.Parse(typeof(TBlockColor), target[0]);
            CollectCount[i] = target[1].ToInt();
        }
        string[] drops = row.Length > 3 ? row[3].Split(',') : new string[0];
        DropSpecials = new TSpecialBlock[drops.Length];
        DropSpaces = new int[drops.Length];
        DropConfigs = new SpecialEditorDropConfig[drops.Length];
        for (int i = 0; i < drops.Length; i++)
        {
            string[] drop = drops[i].Split(':');
            DropSpecials[i] = (TSpecialBlock)Enum.Parse(typeof(TSpecialBlock), drop[0]);
            DropSpaces[i] = drop[1].ToInt();
            DropConfigs[i] = new SpecialEditorDropConfig();
            for (int j = 2; j + 2 < drop.Length; j += 3)
            {
                DropConfigs[i].relation[(TBlockColor)Enum.Parse(typeof(TBlockColor), drop[j])] =
                    new SpecialEditorDropConfig.RelationConfig { destoryCount = drop[j + 1].ToInt(), leftCount = drop[j + 2].ToInt() };
            }
        }
    }
}
