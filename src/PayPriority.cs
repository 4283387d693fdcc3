/// <summary>
/// Type of PaymentManager.PaymentPriority; nothing reads it yet.
/// </summary>
public enum PayPriority
{
    Default,
}
