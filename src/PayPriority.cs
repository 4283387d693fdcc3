/// <summary>
/// Type of PaymentManager.PaymentPriority; nothing reads it.
/// </summary>
public enum PayPriority
{
}
