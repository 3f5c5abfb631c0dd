/*
 * Thrown flash bomb: on impact it hides its sprite, spawns the flash effect at the target, plays
 * the explosion sound and destroys itself.
 */
using UnityEngine;
using GF;
using GF.Battle;

public class FlashBombController : ThrowController
{
    Skill skill;

    public void Init(BattleCharacterController sourceCharacter, Vector3 targetPosition)
    {
        Init(sourceCharacter, targetPosition, delegate()
        {
            CommonAudioController.PlayBattle(AudioBT.BT_flashbomb_woosh);
        });
    }

    public override void OnBoom()
    {
        isFlying = false;
        spriteRenderer.enabled = false;
        transform.position = targetPosition;
        // The effect sits 0.5 above the landing point.
        BattleController.Instance.CreateEffect(EffectType.闪光弹, transform, new Vector3(0f, 0.5f, 0f), false, 0);
        CommonAudioController.PlayBattle(AudioBT.BT_flashbomb_explode);
        OnSkill();
    }

    public override void OnSkill()
    {

        // Destroys the bomb at once, in the same call as the impact.
        Destroy(gameObject);
    }
}
