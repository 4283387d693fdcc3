// Stand-in for the AppsFlyer SDK (sends nothing; keeps what it was sent).
using System;
using System.Collections.Generic;
using System.Globalization;

public static class AppsFlyer
{
    // "Method|args", e.g. "init|<dev key>", "trackRevenueEvent|<source>,<item>,0.99".
    public static List<string> Events = new List<string>();

    public static void setCollectIMEI(bool collect) { Events.Add("setCollectIMEI|" + collect); }

    public static void setCollectAndroidID(bool collect) { Events.Add("setCollectAndroidID|" + collect); }

    public static void init(string devKey) { Events.Add("init|" + devKey); }

    public static void setCustomerUserID(string id) { Events.Add("setCustomerUserID|" + id); }

    public static void trackRevenueEvent(string source, string itemName, float price)
    {
        Events.Add("trackRevenueEvent|" + string.Join(",", source, itemName, price.ToString(CultureInfo.InvariantCulture)));
    }
}
