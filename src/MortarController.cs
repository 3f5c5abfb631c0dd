/*
 * Mortar shell: on impact it plays the explosion, stops its trail, destroys the linked area object
 * and removes itself after 60 fixed steps. It also has its source character call Scout after the
 * gun's special2 seconds.
 */
using UnityEngine;
using GF;
using GF.Battle;

public class MortarController : ThrowController
{
    public ParticleSystem trailParticle;
    public GameObject explosionArea;

    public void Init(BattleCharacterController sourceCharacter, Vector3 targetPosition, GameObject explosionArea)
    {
        this.explosionArea = explosionArea;
        // Passes an empty delegate to the base Init; the launch sound is played directly on the
        // next line.
        Init(sourceCharacter, targetPosition, delegate()
        {
        });
        CommonAudioController.PlayBattle(AudioBT.BT_MissileLaunch);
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
        int damage = sourceGun.pow;
        spriteRenderer.enabled = false;
        // Unlike the missile, the trail is not null-checked, so trailParticle must be assigned.
        trailParticle.Stop();
        Destroy(explosionArea);
        //销毁自身
        AddFixedTimer(delegate()
        {
            Destroy(gameObject);
        }, 60, 0, FixedTimerType.Default);
        if (sourceCharacter)
        {
            // The timer lives on the character, so it still fires after the shell is destroyed.
            // The inner null check covers a character removed in the meantime.
            sourceCharacter.AddFixedTimer(() =>
            {
                if (sourceCharacter != null)
                    sourceCharacter.Scout();
            }, (int)(((EnemyGun)sourceGun).special2 / Time.fixedDeltaTime), 0, FixedTimerType.Default);
        }
    }
}
