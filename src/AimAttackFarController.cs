/*
 * Targets the enemy with the largest x after subtracting the friendly army offset; the first one
 * wins ties, and null comes back when no enemy exceeds -100.
 */
using System.Collections.Generic;
using GF.Battle;

public class AimAttackFarController : SniperSkillBulletController
{
	public override BattleCharacterController Scout()
	{
		List<BattleCharacterController> candidates = sourceCharacter.enemyTeamData.listCharacter;

		BattleCharacterController farthestEnemy = null;
		float farestEnemyX = -100;
		foreach (var c in candidates)
		{
			var x = c.transform.position.x - BattleController.Instance.friendlyArmyOffset;
			if (x > farestEnemyX) 
			{
				farthestEnemy = c;
				farestEnemyX = x;
			}
		}

		return farthestEnemy;
	}
}
