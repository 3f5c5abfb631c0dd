/*
 * Resolves a bomb's explosion. It spawns the blast and crater effects, damages every character of
 * both teams within range on the ground plane, then destroys its parent object.
 */
using UnityEngine;

public class BattleBombController : MonoBehaviour {

    public SpriteRenderer spriteRenderer;
    public GameObject prefabParticleExplosion;
    public GameObject prefabCrater;
    public BattleFieldTeamHolder enemyTeamData;
    public BattleFieldTeamHolder friendlyTeamData;
    public float range;
    public int damage;
    // Use this for initialization
    void Start () {

	}

    /// <summary>
    ///   <para>爆炸</para>
    /// </summary>
    public void Explosion () {
        transform.position += new Vector3 (0.1f, 0);
        Instantiate (prefabParticleExplosion, transform.parent.localPosition, new Quaternion ());
        // The crater sits just above the ground plane, rotated 90 degrees on X to lie flat, with a
        // random spin around its vertical axis.
        Instantiate (prefabCrater, new Vector3 (transform.position.x, 0.01f, transform.position.z), Quaternion.Euler (new Vector3 (90, Random.Range (0, 360), 0)));
        for (int i = 0; i < friendlyTeamData.listCharacter.Count; i++) {
            // Distance ignores height, so only x and z count. A character exactly at range is not
            // hit.
            float distance = Mathf.Sqrt (Mathf.Pow (transform.position.x - friendlyTeamData.listCharacter[i].transform.position.x, 2) + Mathf.Pow (transform.position.z - friendlyTeamData.listCharacter[i].transform.position.z, 2));
            // UpdateLife returns true on death. Stepping i back re-checks the slot that the next
            // character moves into once the dead one leaves the list.
            if (distance < range && friendlyTeamData.listCharacter[i].UpdateLife (-damage)) {
                i--;
            }
        }

        for (int i = 0; i < enemyTeamData.listCharacter.Count; i++) {
            float distance = Mathf.Sqrt (Mathf.Pow (transform.position.x - enemyTeamData.listCharacter[i].transform.position.x, 2) + Mathf.Pow (transform.position.z - enemyTeamData.listCharacter[i].transform.position.z, 2));
            if (distance < range && enemyTeamData.listCharacter[i].UpdateLife (-damage)) {
                i--;
            }
        }

        Utility.Destroy (transform.parent.gameObject);
    }
}
