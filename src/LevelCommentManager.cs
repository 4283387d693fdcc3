/// <summary>
/// Declares LevelCommentManager with no fields, properties or methods of its own.
/// </summary>
public class LevelCommentManager
{
}
