/// <summary>
/// Abstract contract each social login provider implements: authorize, cancel, check validity,
/// refresh the head, save state and return the login ID.
/// </summary>
public abstract class SocialLoginAdapter
{
    public abstract void Authorize(int loginType = 0);

    public abstract void CancelAuthorize();

    public abstract bool IsAuthorizedValid();

    public abstract void RefreshHead();

    public abstract string GetSocialLoginID();

    public abstract void SaveAuthorizeState();
}
