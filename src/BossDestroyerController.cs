/// <summary>
/// Boss attack cycle: four normal attacks, each resetting Fire to DefaultFire and waiting 50 /
/// realtimeRate, then a special attack. Nothing happens while the boss is dead, stunned or not
/// fighting.
/// </summary>
public class BossDestroyerController : BattleMemberController {
	private int attackCount = 1;
	
	public override void Awake ()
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
        if(this.isDead == false && character.status == GF.Battle.CharacterStatus.fighting && character.isStun != true)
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
                // A fixed value, so this pause does not change with realtimeRate.
                coldDownTimer = 4.2f;
                attackCount = 1;
            }
        }
    }
}
