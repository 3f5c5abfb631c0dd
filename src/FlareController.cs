/*
 * Thrown flare that stops emitting after half of skill effect2 and is removed later.
 */
using UnityEngine;
using GF;
using GF.Battle;

public class FlareController : ThrowController
{
    Skill skill;

    public void Init(BattleCharacterController sourceCharacter, Vector3 targetPosition)
    {
        // The delegate given to the base Init plays the flare projectile sound.
        Init(sourceCharacter, targetPosition, delegate()
        {
            CommonAudioController.PlayBattle(AudioBT.BT_projectile);
        });
    }

    public override void OnBoom()
    {
        isFlying = false;
        OnSkill();
    }

    public override void OnSkill()
    {
        skill = sourceGun.GetSkill(enumSkill.eSkill1);
        // Seconds are turned into fixed steps. For example, with effect2 = 3 and fixedDeltaTime =
        // 0.02: ceil(3 / 2 / 0.02) = 75 steps.
        AddFixedTimer(OnSkillEnd, Mathf.CeilToInt(skill.effect2 / 2f / Time.fixedDeltaTime), 0, FixedTimerType.Default);
    }

    public override void OnSkillEnd()
    {
        foreach (var item in GetComponentsInChildren<ParticleSystem>())
        {
            item.Stop();
        }
        // Particles already emitted keep living through the 300 fixed steps before the object is
        // destroyed.
        AddFixedTimer(DestroySelf, 300, 0, FixedTimerType.Default);
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
