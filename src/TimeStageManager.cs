public class TimeStageManager
{
    public TimeStageManager()
    {
    }
}
