/// <summary>
/// Provider with no login behind it: every operation does nothing, authorization is never valid,
/// and the login ID is always an empty string.
/// </summary>
public class EmptyAdapter : SocialLoginAdapter
{
    public EmptyAdapter()
    {

    }
    public override void Authorize(int logintype)
    {

    }

    public override void CancelAuthorize()
    {

    }

    public override bool IsAuthorizedValid()
    {
        return false;
    }

    public override void RefreshHead()
    {
    }

    public override void SaveAuthorizeState()
    {
    }

    public override string GetSocialLoginID()
    {
        return string.Empty;
    }

}
