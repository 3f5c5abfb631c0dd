/*
 * Drives a boss that attacks whenever its countdown runs out while fighting, mixing a run of
 * normal attacks with one special attack. Attack picks the Fire delegate and the animation. The
 * Spine "fire" and "fire2" events later call that delegate from the matching muzzle bone. Each
 * special shot goes to the next friendly character in team order.
 */
using UnityEngine;
using GF.Battle;

public class BossAlchemistController : BattleMemberController
{
    public Sprite pic;

    public GameObject prefabFloatGunExplosion;

    public bool isFireing;

    float coldDownTime;
    int specialAttack = 5;
    /// <summary>
    /// With specialAttack 5, the first cycle has four normal attacks because counting starts at 1.
    /// The reset to 0 then makes every later cycle five normal attacks followed by the special.
    /// </summary>
    int attackCount = 1;
    /// <summary>
    /// Starts at -1 so the first special shot goes to index 0.
    /// </summary>
    int spTargetID = -1;
    public override void Awake()
    {
        base.Awake();
        isBoss = true;
    }

    public override void Init(BattleCharacterController character)
    {
        base.Init(character);
        coldDownTime = 50f / character.realtimeRate * (1f + 0.1f);
        specialAttack = (gun as EnemyGun).specialAttack;
    }

    public override void MainLoop()
    {
        if (character.status == CharacterStatus.fighting)
        {
            coldDownTimer -= Time.fixedDeltaTime;
            if (coldDownTimer <= 0)
            {
                Attack(null);
            }
        }
    }

    public override void Attack(Skill skill)
    {
        if ((!isDead) && character.status == CharacterStatus.fighting)
        {
            if (attackCount < specialAttack)
            {
                Fire = DefaultFire;
                SetSpine("attack", 1, false, false);
                // The value is in seconds, since MainLoop subtracts fixedDeltaTime: a rate of 25
                // gives 2 s.
                coldDownTimer = 50f / character.realtimeRate;
                attackCount++;
            }
            else if (attackCount == specialAttack)
            {
                Fire = SPFire;
                SetSpine("spattack", 1, true, false);
                float waitTime = 4.5f;
                coldDownTimer = waitTime;
                attackCount = 0;
            }
        }
    }

    public void SPFire(int isAccount, MonoBehaviour invoker, BattleCharacterController target = null)
    {
        if (BattleController.Instance.isBattleFinished)
        {
            return;
        }
        var teammates = BattleController.Instance.friendlyTeamHolder.listCharacter;
        spTargetID++;
        if (spTargetID >= teammates.Count)
        {
            spTargetID = 0;
        }
        target = teammates[spTargetID];
        DefaultFire(1, invoker, target);
    }

    public override void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        switch (e.Data.Name)
        {
            case "fire":
                fireSourcePosition = new Vector2(boneMuzzle.worldX, boneMuzzle.worldY);
                Fire(e.Int, this, null);
                break;
            case "fire2":
                fireSourcePosition = new Vector2(boneMuzzle2.worldX, boneMuzzle2.worldY);
                Fire(e.Int, this, null);
                break;
            case "die":
                this.animator.Play("Disappear");
                break;
        }
    }
}
