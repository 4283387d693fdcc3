// Stand-in for the AppsFlyer SDK (sends nothing).
public static class AppsFlyer
{
    public static void setCollectIMEI(bool collect) { }

    public static void setCollectAndroidID(bool collect) { }

    public static void init(string devKey) { }

    public static void setCustomerUserID(string id) { }

    public static void trackRevenueEvent(string source, string itemName, float price) { }
}
