/// <summary>
/// Boss attack cycle: attackCount 1 to 4 gives a normal attack, with Fire reset to DefaultFire and
/// a wait of 50 / realtimeRate. The fifth gives "spattack" with a fixed 3.7 wait and restarts the
/// count. Nothing happens while the boss is dead, stunned or not fighting.
/// </summary>
public class BossHunterController : BattleMemberController {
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
                coldDownTimer = 3.7f;
                attackCount = 1;
            }
        }
    }
	
	#region private Function
	
	public override void state_Event (Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        // Passes every Spine event to the base handler unchanged.
        base.state_Event (state, trackIndex, e);
	}
	#endregion
}
