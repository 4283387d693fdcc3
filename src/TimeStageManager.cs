/// <summary>
/// Declares TimeStageManager without any fields, properties or methods of its own.
/// </summary>
public class TimeStageManager
{
}
