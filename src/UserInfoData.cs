/// <summary>
/// The player's item counts that the build requests spend, seen through the player's UserInfo:
/// GameData.userInfo converts to it, and a change made here is made on that UserInfo (and so in
/// GameData's item store).
/// </summary>
public class UserInfoData
{
    private readonly UserInfo userInfo;

    public UserInfoData(UserInfo userInfo)
    {
        this.userInfo = userInfo;
    }

    public static implicit operator UserInfoData(UserInfo userInfo)
    {
        return userInfo == null ? null : new UserInfoData(userInfo);
    }

    /// <summary>
    /// 人形制造契约
    /// </summary>
    public int contract
    {
        get { return userInfo.contract; }
        set { userInfo.contract = value; }
    }

    /// <summary>
    /// 快速制造契约
    /// </summary>
    public int quickDevelop
    {
        get { return userInfo.quickDevelop; }
        set { userInfo.quickDevelop = value; }
    }
}
