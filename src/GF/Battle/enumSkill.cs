namespace GF.Battle
{
    /// <summary>
    /// Skill slot of a gun: the normal attack is the first entry of GunInfo.skills (EnemyGun adds
    /// it first), then skill 1 and skill 2; the values are those positions.
    /// </summary>
    public enum enumSkill
    {
        eNormal = 0,
        eSkill1 = 1,
        eSkill2 = 2
    }
}
