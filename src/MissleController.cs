/*
 * Missile launched from a given start position and rotation, with a randomly jittered target and
 * arc height. On impact it plays the explosion, stops its trail, destroys the linked
 * explosion-area object and removes itself two fixed steps later.
 */
using UnityEngine;
using GF;
using GF.Battle;

public class MissleController : ThrowController
{
    public ParticleSystem trailParticle;
    public GameObject explosionArea;

    public void Init(BattleCharacterController sourceCharacter, Vector3 startPosition_R, float startRotation, Vector3 targetPosition, GameObject explosionArea)
    {
        // Moves the target 0.9 to 1.1 along x and up to ±0.1 along z, so missiles aimed at one
        // point spread out.
        targetPosition += new Vector3(Random.Range(0.9f, 1.1f), 0, Random.Range(-0.1f, 0.1f));
        this.explosionArea = explosionArea;
        // Sets the inherited height field to a random value between -0.8 and 0.8 before the base
        // Init runs.
        height = Random.Range(-0.8f, 0.8f);
        Init(sourceCharacter, startPosition_R, startRotation, targetPosition);
        CommonAudioController.PlayBattle(AudioBT.BT_grenade_woosh);
    }

    public override void OnBoom()
    {
        isFlying = false;
        transform.position = targetPosition;
        BattleController.Instance.CreateEffect(EffectType.飞弹爆炸, transform, new Vector3(0f, 0.5f, 0f), false, 0);
        CommonAudioController.PlayBattle(AudioBT.BT_MissileExplo);
        OnSkill();
    }

    public override void OnSkill()
    {
        int damage = (int)(sourceGun.pow * 0.5f);
        spriteRenderer.enabled = false;
        // The trail is optional here, so it is stopped only if assigned.
        if (trailParticle)
        {
            trailParticle.Stop();
        }
        // Removes the explosion-area object handed in to Init.
        Destroy(explosionArea);
        //销毁自身
        AddFixedTimer(delegate()
        {
            Destroy(gameObject);
        }, 2, 0, FixedTimerType.Default);
    }
}
