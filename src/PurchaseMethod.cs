/// <summary>
/// Paying method of a product; the key of PaymentItem.SubItems.
/// </summary>
public enum PurchaseMethod
{
    None,
    Unity_IAP,
}
