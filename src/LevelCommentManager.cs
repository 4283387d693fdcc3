public class LevelCommentManager
{
    public LevelCommentManager()
    {
    }
}
