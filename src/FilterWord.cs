// The name filter. It has no word list to load in this build, so it is ready once created.
public class FilterWord
{
    public static bool isInitFinished;

    public FilterWord()
    {
        isInitFinished = true;
    }
}
