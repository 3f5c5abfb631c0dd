/*
 * Fires a sniper skill shot once. Fire puts the invoker's Fire delegate back to DefaultFire, asks
 * Scout for a target and sends a particle bullet from the invoker to that target, with both ends
 * raised by BULLET_RELATIVE_POSITION. On impact, unless the battle has finished, BulletHitTarget
 * records and deals effect1 times the user's pow. This Scout returns null, which ends Fire right
 * after the reset.
 */
using UnityEngine;
using GF.Battle;

public class SniperSkillBulletController : MyMonoBehaviour
{
    public BattleCharacterController sourceCharacter;

    public BattleCharacterController target;

    public GameObject goSkillBullet;

    public Vector3 targetPosition;

    public Vector3 startPosition;

    readonly Vector3 BULLET_RELATIVE_POSITION = new Vector3(0, 0.8f, 1);

    readonly float STANDART_DISTANCE = 11;

    protected Skill skill;

    /// <param name="sourceCharacter">招式的使用者</param>
    internal void Init(BattleCharacterController sourceCharacter)
    {
        CommonAudioController.PlayBattle(AudioBT.BT_Sniper_skill_0);
        this.sourceCharacter = sourceCharacter;
    }

    public void Fire(int e, BattleMemberController invoker, BattleCharacterController overrideTarget)
    {
        // The reset comes before the target check, so later shots use the default fire even when
        // no target is found.
        invoker.Fire = new BattleMemberController.FireHandler(invoker.DefaultFire);

        target = Scout();

        if (target == null)
        {
            return;
        }

        startPosition = invoker.transform.position;

        targetPosition = target.transform.position;

        ParticleBulletController particleBulletController = Instantiate(ResManager.GetObjectByPath("Battle/SniperSkillBullet", ".prefab") as GameObject).GetComponent<ParticleBulletController>();

        particleBulletController.Init(startPosition + BULLET_RELATIVE_POSITION, targetPosition + BULLET_RELATIVE_POSITION, BulletHitTarget, 1, AudioBT.BT_Sniper_skill_1, AudioBT.BT_Sniper_skill_3);

        CommonAudioController.PlayBattle(AudioBT.BT_rifle_1);
	}

    public virtual BattleCharacterController Scout()
    {
        return null;
    }

    private void BulletHitTarget()
    {
        if (!BattleController.Instance.isBattleFinished)
        {
            // The cast truncates: effect1 2.5 with pow 41 gives 102.
            int damage = (int)(skill.effect1 * sourceCharacter.gun.pow);
            BattleController.Instance.AddDamage(sourceCharacter.gun.id, damage);
            target.Hurted(damage, false, true);
        }
    }
}
