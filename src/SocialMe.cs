// The signed-in player (SocialDatas.Instance.Me), filled by SocialLoginManager.FillUserData.
public class SocialMe : SocialUser
{
}
