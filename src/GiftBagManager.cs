public class GiftBagManager
{
    public static GiftBagManager Instance;

    // True while a gift bag offer runs; this build has none, so Update is never ticked.
    public bool Active;

    public GiftBagManager()
    {
        Instance = this;
    }

    public void Update()
    {
    }
}
