/*
 * Thrown grenade: on impact it spawns splash, explosion and crater effects at the target, plays
 * the explosion sound, then destroys itself after skill effect3 seconds.
 */
using UnityEngine;
using GF;
using GF.Battle;

public class GrenadeController : ThrowController
{
    Skill skill;

    public void Init(BattleCharacterController sourceCharacter, Vector3 targetPosition)
    {
        Init(sourceCharacter, targetPosition, delegate()
        {
            CommonAudioController.PlayBattle(AudioBT.BT_grenade_woosh);
        });
    }

    public override void OnBoom()
    {
        isFlying = false;
        spriteRenderer.enabled = false;
        transform.position = targetPosition;
        BattleController.Instance.CreateEffect(EffectType.溅射, transform, new Vector3(0f, 0.5f, 0f), false, 0);
        BattleController.Instance.CreateEffect(EffectType.爆炸, transform, new Vector3(0f, 0.5f, 0f), false, 0);
        // The crater uses a zero offset and -2 as its last argument, unlike the two effects raised
        // 0.5 above it.
        BattleController.Instance.CreateEffect(EffectType.手雷坑, transform, new Vector3(0f, 0f, 0f), false, -2);
        CommonAudioController.PlayBattle(AudioBT.BT_grenade_explode);
        OnSkill();
    }

    public override void OnSkill()
    {
        skill = sourceGun.GetSkill(enumSkill.eSkill1);
        // effect3 is in seconds and is turned into fixed steps. For example, with effect3 = 1 and
        // fixedDeltaTime = 0.02: ceil(1 / 0.02) = 50 steps.
        AddFixedTimer(OnSkillEnd, Mathf.CeilToInt(skill.effect3 / Time.fixedDeltaTime), 0, FixedTimerType.Default);
        int damage = (int)(skill.effect1 * sourceGun.pow);
    }

    public override void OnSkillEnd()
    {
        Destroy(gameObject);
    }
}
