/*
 * Holds social data in one static instance created by the static constructor: the player's own
 * record and two friend lists, each starting empty rather than null.
 */
using System.Collections.Generic;

public class SocialDatas
{
    public static SocialDatas Instance;

    static SocialDatas()
    {
        Instance = new SocialDatas();
    }

    public SocialDatas()
    {
        Me = new SocialMe();
        FriendsInsideGameList = new List<SocialUser>();
        FriendsOutsideGameList = new List<SocialUser>();
    }

    public SocialMe Me { get; set; }

    public List<SocialUser> FriendsOutsideGameList { get; set; }

    public List<SocialUser> FriendsInsideGameList { get; set; }
}
