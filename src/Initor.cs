using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Start-up registrations LoadingRes runs before the managers that use them.
/// </summary>
public static class Initor
{
    /// <summary>
    /// Registers every product of the Products resource with PaymentManager, before PaymentManager.Init
    /// hands them to the billing backend. A line is "PayIndex,ProductId,Price,PriceStr,GiveCoins[,subscription]";
    /// lines starting with // and empty lines are skipped.
    /// </summary>
    public static void InitPayment()
    {
        TextAsset asset = Resources.Load<TextAsset>("Products");
        if (asset == null)
        {
            Debug.LogError("Products resource missing");
            return;
        }

        PaymentManager pm = PaymentManager.GetInstance();
        using (StringReader reader = new StringReader(asset.text))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("//"))
                {
                    continue;
                }

                string[] cols = line.Split(',');
                int payIndex = (int)Enum.Parse(typeof(PayIndex), cols[0]);
                // A second loading in the same process finds the products already registered.
                if (pm.GetPaymentItemByIndex(payIndex) != null)
                {
                    continue;
                }

                float price = float.Parse(cols[2], CultureInfo.InvariantCulture);
                int coins = int.Parse(cols[4]);
                PaymentManager.PaymentItem item = pm.AddPaymentItem(payIndex, cols[0], cols[1], cols[3], price, coins, PurchaseMethod.Unity_IAP);
                item.isSubscription = cols.Length > 5 && cols[5] == "subscription";
            }
        }
    }

    public static void InitPetScoreColor()
    {
        Debug.Log("Initor.InitPetScoreColor");
    }
}
