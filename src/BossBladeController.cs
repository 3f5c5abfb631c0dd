/*
 * Runs a boss's attack cycle on its own cooldown. MainLoop counts the timer down while the
 * character is fighting and calls Attack at zero. Attack plays four normal "attack" animations,
 * then a "spattack" that points the Fire delegate at SpecialFire. The next Fire call from a Spine
 * event then takes the special shot path, and SpecialFire points Fire back at DefaultFire.
 * state_Event picks the bone each shot starts from. SpecialFire rolls hit or miss, spawns a bullet
 * prefab and hands it a callback that applies the damage.
 */
using UnityEngine;

public class BossBladeController : BattleMemberController {
    private float coldDownTime;
    /// <summary>
    /// Position in the cycle: values 1 to 4 play a normal attack and advance, 5 plays the special
    /// and resets to 1.
    /// </summary>
    private int attackCount = 1;

    public override void Awake()
    {
        base.Awake();
        isBoss = true;
    }

    public override void Init(GF.Battle.BattleCharacterController character)
    {
        base.Init(character);
        // The "fire2" and "slash" events read this bone, so the skeleton must have a "blade" bone
        // before those events arrive.
        boneMuzzle2 = skeletonAnimation.skeleton.FindBone("blade");
        coldDownTime = 50 / character.realtimeRate;
    }

    public override void MainLoop()
    {
        if (character.status == GF.Battle.CharacterStatus.fighting)
        {
            // Counts down by the fixed timestep on each call, and Attack reloads the timer when it
            // acts, so a new attack starts only once the timer is back at zero.
            coldDownTimer -= Time.fixedDeltaTime;
            if (coldDownTimer <= 0)
            {
                Attack();
            }
        }
    }

    public override void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            // Each firing event sets fireSourcePosition from a bone before calling Fire, so the
            // shot starts where the animation places it, and e.Int is passed on as Fire's first
            // argument.
            case "fire":
                fireSourcePosition = new Vector2(boneMuzzle.worldX, 
                                                 boneMuzzle.worldY);
                Fire(e.Int, this, null);
            break;
            case "fire2":
                fireSourcePosition = new Vector2(boneMuzzle2.worldX, 
                                                 boneMuzzle2.worldY);
                Fire(e.Int, this, null);
            break;
            case "die":
                animator.Play("Disappear");
                break;
            case "loop":
                // Replaces track 0 with the victory animation set to loop.
                state.SetAnimation(0, "victoryloop", true);
                break;
            case "slash":
                fireSourcePosition = new Vector2(boneMuzzle2.worldX,
                                                 boneMuzzle2.worldY);
                Fire(e.Int, this, null);
                break;

        }
        
    }

    public override void Attack(Skill skill = null)
    {
        if (this.isDead == false && character.status == GF.Battle.CharacterStatus.fighting)
        {
            if (attackCount < 5)
            {
                SetSpine("attack", 1, false);
                coldDownTimer = 50.0f / character.realtimeRate;
                attackCount++;
            }
            else if (attackCount == 5)
            {
                // Only the next Fire call takes the special path, because SpecialFire sets the
                // delegate back to DefaultFire.
                Fire = SpecialFire;
                SetSpine("spattack", 1, false);
                // Evaluates as (50 / rate) * 2: a rate of 25 gives 4 seconds, twice the 2 seconds
                // of a normal attack.
                coldDownTimer = 50.0f / character.realtimeRate*2;
                attackCount = 1;
            }
        }
    }

    void SpecialFire(int isCount, BattleMemberController invoker, GF.Battle.BattleCharacterController target = null)
    {
        // Reset before the battle-finished check, so the delegate is restored even when that check
        // returns early.
        Fire = DefaultFire;
        NDebug.Log("special fire");
        if (GF.Battle.BattleController.Instance.isBattleFinished == true)
        {
            return;
        }

        bool isEnemyFire = !(character is BattleFriendlyCharacterController);

        Vector3 toPosition;
        float shot = 0;
        int damage = 0;
        //send bullet to position/character
        if (character.target.gun.life > 0)
        {
            //判断命中或格挡
            bool isCrit = false;
            bool isMiss = false;

            int hit=character.target.realtimeDodge;
            int doge =character.realtimeHit;
            shot = 2;
            // Chance to land, with the names swapped: hit holds the target's dodge and doge the
            // attacker's hit. With dodge 20 and hit 10 the chance is 2*10/(20+2*10) = 0.5, and a
            // higher attacker hit moves it toward 1.
            float shotratio = shot*doge / (hit + shot * doge);
            if (GameData.GetProb(shotratio))
            {
                // The integer Random.Range leaves out its upper bound, so each index of listMember
                // can be picked.
                toPosition = character.target.listMember[Random.Range(0, character.target.listMember.Count)].transform.position;
                // Four times attack power, truncated: a power of 12.6 gives 50.
                damage = (int)(character.realtimePow * 4);
                NDebug.Log(gun.info.ratioCrit);
            }
            else
            {
                // On a miss the bullet lands at a random point near the target and slightly below
                // it, and damage stays 0.
                toPosition = character.target.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, -0.1f),Random.Range(-0.5f, 0.5f));
                isMiss = true;
            }
            

            GameObject obj = (GameObject)GameObject.Instantiate(ResManager.GetObjectByPath("Battle/BossBladeBullet", ".prefab"));
            ParticleBulletController bulletCtrl = obj.GetComponent<ParticleBulletController>();
            // The start point is the fire bone position converted to world space, and the callback
            // passes the captured damage and miss flag to the target's Hurted.
            bulletCtrl.Init(transform.TransformPoint(fireSourcePosition), toPosition, () =>
            {
                character.target.Hurted(damage, false, isCrit, isMiss);
            });
        }
    }
}
