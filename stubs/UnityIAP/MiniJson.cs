// Stand-in for Unity IAP's MiniJson helper (the same MiniJSON parser the Facebook stand-in has).
public static class MiniJson
{
    public static object JsonDecode(string json)
    {
        return Facebook.MiniJSON.Json.Deserialize(json);
    }
}
