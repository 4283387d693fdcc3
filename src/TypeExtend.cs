using System;

public static class TypeExtend
{
    /// <summary>
    /// An empty text (an empty input box) is 0; any other text must be a number.
    /// </summary>
    public static int ToInt(this string text)
    {
        return string.IsNullOrEmpty(text) ? 0 : int.Parse(text);
    }

    public static int ToInt(this Enum value)
    {
        return Convert.ToInt32(value);
    }

    public static int Sum(this int[] values)
    {
        int sum = 0;
        foreach (int value in values)
        {
            sum += value;
        }
        return sum;
    }
}
