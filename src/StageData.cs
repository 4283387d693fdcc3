using System;

/// <summary>
/// A stage's rules: its step limit and collect targets. Read from the stage table Config/Stages
/// (Config/StagesB in the TestB stage mode), one line per stage:
/// "&lt;stage&gt; &lt;step limit&gt; &lt;Colour:Count,...&gt;" with TBlockColor names; the line "*" holds
/// the rules of every stage not listed.
/// </summary>
public class StageData
{
    public int StageNum;
    // 0 means no step limit.
    public int StepLimit;
    // Collect target i: collect CollectCount[i] pieces of CollectColors[i].
    public TBlockColor[] CollectColors;
    public int[] CollectCount;

    // The data of the stage being played (GlobalVars.CurStageNum).
    public static StageData CreateStageData()
    {
        StageData data = new StageData();
        data.LoadCurrentStage();
        return data;
    }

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
    }
}
