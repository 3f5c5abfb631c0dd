/// <summary>
/// Target side of a target selection row ("target_type").
/// </summary>
public enum enumSkillScout
{
    eEnemy = 1,
    eFriend = 2,
    eFriendSelf = 3,
    eSelf = 4
}
