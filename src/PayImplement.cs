/// <summary>
/// A billing backend behind PaymentManager (IAPManager implements it for Unity IAP).
/// </summary>
public interface PayImplement
{
    string GetProductPrice(string productId);
    bool IsShowWaitUI();
    void AddProduct(string productId);
    void InitPayment();
    void RenewSubscriptions();
    void Purchase(string productId, PurchaseMethod payType, string sdkPayType);
    void RestorePurchases();
    PayImplementState GetInitState();
    void AddSubscribe(string productId);
    bool CheckSubscribe(string productId);
    bool IsFreeTrial(string productId);
}
