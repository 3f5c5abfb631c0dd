/*
 * Napalm bomb: on impact it spawns splash, burn-pit, fire-ring, burst, flame-particle and flame
 * effects at the target and keeps a reference to the flame. OnSkillEnd destroys that flame
 * together with itself.
 */
using UnityEngine;
using GF;
using GF.Battle;

public class NapalmController : ThrowController
{
    BattleEffectController flame;
    Skill skill;
    bool isLoopSEPlayed;

    public void Init(BattleCharacterController sourceCharacter, Vector3 targetPosition)
    {
        Init(sourceCharacter, targetPosition, delegate()
        {
            CommonAudioController.PlayBattle(AudioBT.BT_firebomb_woosh);
        });
    }

    public override void OnBoom()
    {
        isFlying = false;
        spriteRenderer.enabled = false;
        transform.position = targetPosition;
        // The splash sits 0.5 up and 1 back on z; the pit and ring sit at the landing point.
        BattleController.Instance.CreateEffect(EffectType.溅射, transform, new Vector3(0f, 0.5f, -1f), false, 0);
        BattleController.Instance.CreateEffect(EffectType.燃烧坑, transform, Vector3.zero, false, -1);
        BattleController.Instance.CreateEffect(EffectType.火环, transform, Vector3.zero, false, -1);
        BattleController.Instance.CreateEffect(EffectType.爆点, transform, new Vector3(0f, 1f, 0f), false, -1);
        BattleController.Instance.CreateEffect(EffectType.火焰粒子, transform, new Vector3(0f, 1f, 0f), false, -1);
        // Only this effect is kept, because OnSkillEnd destroys it.
        flame = BattleController.Instance.CreateEffect(EffectType.火苗出现, transform, new Vector3(0f, 0.5f, 0f), false, 0);
        CommonAudioController.PlayBattle(AudioBT.BT_firebomb_explode);
        OnSkill();
    }

    /// <summary>
    /// Left empty, so impact starts no timed behaviour here.
    /// </summary>
    public override void OnSkill()
    {

    }

    /// <summary>
    /// Left empty, so repeating ticks do nothing here.
    /// </summary>
    public override void OnSkillRepeating()
    {

    }

    public override void OnSkillEnd()
    {
        // flame is set only in OnBoom, so this needs OnBoom to have run first.
        Destroy(flame.gameObject);
        Destroy(gameObject);
    }
}
