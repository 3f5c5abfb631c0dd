/*
 * Drives a boss unit whose attack timer counts down each fixed step while it is fighting and then
 * fires a normal or special attack animation. Each shot is fired when the Spine animation raises a
 * fire event, from the muzzle bone that event names. The muzzle1 and muzzle3 bones are looked up
 * in Init, and MainLoop and Attack share the attack count and the cooldown timer.
 */
using UnityEngine;
using GF.Battle;
using Spine;

public class BossFloatingGunController: BattleMemberController {
    public Sprite pic;
    Bone boneMuzzle3;
    public GameObject prefabFloatGunExplosion;
    public bool isFireing;
    float coldDownTime;

    int attackCount = 1;
    /// <summary>
    /// Flags the unit as a boss right after base setup.
    /// </summary>
    public override void Awake() {
        base.Awake();
        isBoss = true;
    }
    public override void Init(BattleCharacterController character) {
        base.Init(character);
        // Init must run before any fire event arrives, since the event handler reads these bones.
        boneMuzzle = skeletonAnimation.skeleton.FindBone("muzzle1");
        boneMuzzle3 = skeletonAnimation.skeleton.FindBone("muzzle3");

        coldDownTime = 50f / character.realtimeRate * 1.1f;
    }
    public override void MainLoop() {
        if(character.status == CharacterStatus.fighting) {
            coldDownTimer -= Time.fixedDeltaTime;
            if(coldDownTimer <= 0) {
                Attack(null);
            }
        }
    }

    /// <summary>
    /// The count starts at 1, so the first cycle gives four "attack" plays (counts 1 to 4) before
    /// "spattack" at 5. The reset then goes to 0, so later cycles give five normal attacks between
    /// specials. With realtimeRate 10, a normal cooldown is 50/10*1.1 = 5.5 s and a special one is
    /// 14.5 s.
    /// </summary>
    public override void Attack(Skill skill) {
        if (!isDead)
        {
            if (character.status == CharacterStatus.fighting)
            {
                if (attackCount < 5)
                {
                    SetSpine("attack", 1, false);
                    coldDownTimer = 50f / character.realtimeRate * 1.1f;
                    attackCount++;
                }
                else if (attackCount == 5)
                {
                    SetSpine("spattack", 1, true);
                    coldDownTimer = 50f / character.realtimeRate * 2.9f;
                    attackCount = 0;
                }
            }
        }
    }
    /// <summary>
    /// 动作事件（开火）
    /// </summary>
    /// <param name="state"></param>
    /// <param name="trackIndex"></param>
    /// <param name="e"></param>
    override public void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        // Each fire event sets the shot origin to its muzzle bone before DefaultFire, and the
        // event's integer is passed on to DefaultFire.
        switch(e.Data.Name) {
            case "fire":
                fireSourcePosition = new Vector2(boneMuzzle.worldX, boneMuzzle.worldY);
                DefaultFire(e.Int, this);
                break;
            case "fire2":
                fireSourcePosition = new Vector2(boneMuzzle2.worldX, boneMuzzle2.worldY);
                DefaultFire(e.Int, this);
                break;
            case "fire3":
                fireSourcePosition = new Vector2(boneMuzzle3.worldX, boneMuzzle3.worldY);
                DefaultFire(e.Int, this);
                break;
            case "die":
                animator.Play("Disappear");
                break;
        }
    }

    public void Explosion(float x)
    {
        // Spawns the explosion offset sideways by a quarter of x: x = 2 puts it 0.5 units to the
        // right.
        Instantiate(prefabFloatGunExplosion, transform.position + new Vector3(x*0.25f, 0, 0), new Quaternion());
    }

    public void StopFire()
    {


    }
}
