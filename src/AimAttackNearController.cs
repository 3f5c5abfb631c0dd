/*
 * Targets the enemy with the smallest x after subtracting the friendly army offset; the first one
 * wins ties, and enemies at 1000 or beyond are never picked.
 */
using System.Collections.Generic;
using GF.Battle;

public class AimAttackNearController : SniperSkillBulletController
{
	public override BattleCharacterController Scout ()
	{
		List<BattleCharacterController> candidates = sourceCharacter.enemyTeamData.listCharacter;
		
		BattleCharacterController nearestEnemy = null;
		float nearestEnemyX = 1000;
		foreach (var c in candidates)
		{
			var x = c.transform.position.x - BattleController.Instance.friendlyArmyOffset;
			if (x < nearestEnemyX) 
			{
				nearestEnemy = c;
				nearestEnemyX = x;
			}
		}
		
		return nearestEnemy;
	}
}
