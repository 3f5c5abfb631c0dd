/*
 * Fires each shot by spawning a mortar prefab aimed at targetPosition and given explosionArea. It
 * then puts the character into coldDown with the looping wait animation. Die also removes
 * explosionArea.
 */
using UnityEngine;

namespace GF.Battle
{
public class BattleEnemyJaguarController : BattleMemberController
{
  public GameObject explosionArea;

	public Vector3 targetPosition;

    EnemyGun gun;

    public override void Init(BattleCharacterController character)
    {
        gun = character.gun as EnemyGun;

        base.Init(character);
    }

    public override void DefaultFire(int isAccount, MonoBehaviour invoker, BattleCharacterController target)
    {
        MortarController controller = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Battle/迫击炮", ".prefab") as GameObject).GetComponent<MortarController>();
        controller.Init(character, targetPosition, explosionArea);
        character.status = CharacterStatus.coldDown;
        SetSpine("wait", 1, true, false);
    }

    public override void Die()
    {
        base.Die();
        Destroy(explosionArea);
    }
}
}
