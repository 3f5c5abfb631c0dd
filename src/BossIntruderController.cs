/// <summary>
/// Boss attack cycle: attacks 1 to 4 reset Fire to DefaultFire, play "attack" and wait 50 /
/// realtimeRate. The fifth plays "spattack", waits a fixed 4.7 and restarts the count at 1.
/// </summary>
public class BossIntruderController : BattleMemberController {
    private int attackCount = 1;
    
    public override void Awake()
    {
        base.Awake();
        isBoss = true;
    }
    
    public override void Init(GF.Battle.BattleCharacterController character)
    {
        base.Init(character);
    }

    public override void Attack(Skill skill = null)
    {
        // When the boss is dead, stunned or not fighting, the call returns without touching the
        // timer or the count.
        if (this.isDead == false && character.status == GF.Battle.CharacterStatus.fighting && character.isStun != true)
        {
            if (attackCount < 5)
            {
                Fire = DefaultFire;
                SetSpine("attack", 1, false);
                coldDownTimer = 50 / character.realtimeRate;
                attackCount++;
            }
            else
            {
                SetSpine("spattack", 1, false);
                coldDownTimer = 4.7f;
                attackCount = 1;
            }
        }
    }
}
