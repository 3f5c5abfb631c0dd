/*
 * Targets the farthest enemy by x after subtracting the friendly army offset, looking first only
 * at enemies whose gun is an EnemyGun of human type.
 */
using System.Collections.Generic;
using GF.Battle;

public class AimAttackHumanController : SniperSkillBulletController
{
    public override BattleCharacterController Scout()
	{
		List<BattleCharacterController> candidates = sourceCharacter.enemyTeamData.listCharacter.FindAll(c => 
		                                                                        c.gun is EnemyGun && 
		                                                                        ((EnemyGun)c.gun).enemyType == EnemyType.human);
		// With no human enemy, every enemy is scanned instead, so a target is still found when any
		// enemy's offset x is above -100.
		if (candidates.Count == 0) 
		     candidates = sourceCharacter.enemyTeamData.listCharacter;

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
