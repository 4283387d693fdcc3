// Riddle mode: MAX_LEVEL riddles of three sub-levels each (LocalUser.RiddleStars/RiddleScores).
public class RiddleManager
{
    public const int MAX_LEVEL = 20;

    public static RiddleManager Singleton;

    // The riddle being played and its sub-level, logged as "stage_sublevel".
    public int CurStageNum = 1;
    public int CurSubLevel = 1;

    public RiddleManager()
    {
        Singleton = this;
    }

    // Ticked each frame after loading; no riddle has timed parts in this build.
    public void Update()
    {
    }
}
