/*
 * Throws a grenade that plays one of three random throw sounds at launch. On landing it hides the
 * sprite, pins itself to the target, spawns splash, explosion and crater effects and plays the
 * blast sound. It then schedules its own removal after the skill's effect3 seconds.
 */
using UnityEngine;
using GF.Battle;

public class RifleGrenadeController : ThrowController
{
    Skill skill;

    public void Init(BattleCharacterController sourceCharacter, Vector3 targetPosition)
    {
        Init(
            sourceCharacter,
            targetPosition,
            () =>
            {
                // The upper bound is exclusive, so num is 0, 1 or 2, one value per sound.
                int num = UnityEngine.Random.Range(0, 3);
                switch (num)
                {
                    case 0:
                        CommonAudioController.PlayBattle(AudioBT.BT_fire_grenade_1);
                        break;
                    case 1:
                        CommonAudioController.PlayBattle(AudioBT.BT_fire_grenade_2);
                        break;
                    case 2:
                        CommonAudioController.PlayBattle(AudioBT.BT_fire_grenade_3);
                        break;
                }
            }
        );
    }

    public override void OnBoom()
    {
        isFlying = false;
        spriteRenderer.enabled = false;
        this.transform.position = targetPosition;

        BattleController.Instance.CreateEffect(EffectType.溅射, this.transform, new Vector3(0, 0.5f, 0));
        BattleController.Instance.CreateEffect(EffectType.爆炸, this.transform, new Vector3(0, 0.5f, 0));

        BattleController.Instance.CreateEffect(EffectType.手雷坑, this.transform, new Vector3(0, 0, 0), false, -2);

        CommonAudioController.PlayBattle(AudioBT.BT_grenade_explode);

        OnSkill();
    }

    public override void OnSkill()
    {
        skill = sourceGun.GetSkill(enumSkill.eSkill1);
        // effect3 seconds become fixed steps, rounded up: 1.5 s at 0.02 s per step gives 75.
        AddFixedTimer(OnSkillEnd, Mathf.CeilToInt(skill.effect3 / Time.fixedDeltaTime));
        int damage = (int)(skill.effect1 * sourceGun.pow);
    }

    public override void OnSkillEnd()
    {
        Destroy(gameObject);
    }

}
