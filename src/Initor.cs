using System;
using System.Globalization;

/// <summary>
/// Start-up registrations LoadingRes runs before the managers that use them.
/// </summary>
public static class Initor
{
    /// <summary>
    /// Registers every product of the Products resource with PaymentManager, before PaymentManager.Init
    /// hands them to the billing backend. A line is "PayIndex ProductId Price PriceStr GiveCoins [subscription]".
    /// </summary>
    public static void InitPayment()
    {
        PaymentManager pm = PaymentManager.GetInstance();
        foreach (string[] cols in CapsConfig.ReadRows("Products"))
        {
            float price = float.Parse(cols[2], CultureInfo.InvariantCulture);
            PaymentManager.PaymentItem item = pm.AddPaymentItem((int)Enum.Parse(typeof(PayIndex), cols[0]), cols[0], cols[1], cols[3], price, cols[4].ToInt(), PurchaseMethod.Unity_IAP);
            item.isSubscription = cols.Length > 5 && cols[5] == "subscription";
        }
    }

    // The pets have no score colours in this edition.
    public static void InitPetScoreColor()
    {
    }
}
