public class TextTable
{
    public TextTable()
    {
    }
}
