/*
 * Throws a gas grenade that tilts in place on landing and bursts into smoke, then starts a spray
 * and smoke particles 15 fixed steps later. When the skill's effect3 time is up, OnSkillEnd stops
 * the timers, ends the spray, halts new particles and removes the object 150 steps later.
 */
using UnityEngine;
using GF.Battle;

public class SmokeBombController : ThrowController
{
    Skill skill;

    BattleEffectController effectParticle;

    BattleEffectController effectSpray;

    public void Init(BattleCharacterController sourceCharacter, Vector3 targetPosition)
    {
        Init(
            sourceCharacter,
            targetPosition,
            () =>
            {
                CommonAudioController.PlayBattle(AudioBT.BT_gasbomb_woosh);
            }
        );
    }

    public override void OnBoom()
    {
        isFlying = false;
        this.transform.position = targetPosition;
        this.transform.localEulerAngles = new Vector3(20, 0, 20);
        // 产生爆炸
        BattleController.Instance.CreateEffect(EffectType.爆炸烟雾, this.transform, new Vector3(0, 0.5f, 0));

        OnSkill();
    }

    public override void OnSkill()
    {
        skill = sourceGun.GetSkill(enumSkill.eSkill1);
        // OnSkillEnd uses the effects made by StartSpray, so effect3 must outlast these 15 steps,
        // which is 0.3 s at 0.02 s per step.
        AddFixedTimer(StartSpray, 15);
        AddFixedTimer(OnSkillEnd, Mathf.CeilToInt(skill.effect3 / Time.fixedDeltaTime));
        AddFixedTimer(OnSkillRepeating, 30, 30);
    }

    private void StartSpray()
    {
        CommonAudioController.PlayBattle(AudioBT.BT_gasbomb_explode);
        effectSpray = BattleController.Instance.CreateEffect(EffectType.喷射, this.transform, new Vector3(0.2f, 0.22f, 0));
        effectParticle = BattleController.Instance.CreateEffect(EffectType.烟雾弹, this.transform, new Vector3(0, 0, 0));
    }

    public override void OnSkillRepeating()
    {

    }

    public override void OnSkillEnd()
    {
        StopFixedTimer();
        AddFixedTimer(DestroySelf, 150);
        effectSpray.OnSequenceEnd();
        // Emission stops, but live particles remain until DestroySelf.
        effectParticle.ps.Stop();
    }

    private void DestroySelf()
    {
        effectParticle.OnSequenceEnd();
        Destroy(gameObject);
    }
}
