/*
 * Drives one pooled bullet from a squad member to its target. Init places the bullet at the
 * member's fire point, picks an impact point, aims it and schedules Hit on a fixed-step timer for
 * the travel time. Hit spawns the hit effect, classifies the armor interaction, applies damage to
 * the target, plays sounds and returns the bullet to the member's pool.
 */
using GF.Battle;
using UnityEngine;

public class BattleBulletController : MyMonoBehaviour {
    public Vector3 targetPosition;
    public Vector3 startPosition;
    public GF.Battle.Gun targetGun;
    public GF.Battle.BattleCharacterController targetController;
    /// <summary>
    /// Init sets every per-shot field, because pooled bullets are reused.
    /// </summary>
    float startTime;

    public float speed;
    public int damage;
    public bool isMiss;
    public bool isCrit;
    float distance;
    float totalTime;
    BattleMemberController memeberController;

    public EffectType hitEffect = EffectType.@null;

    public int id;

    // Update is called once per frame
    void Update () {

    }

    public void Init (bool isMiss, int damage, bool isCrit, BattleMemberController member, Vector3 fireTargetPosition, BattleCharacterController targetGun) {

        memeberController = member;
        // Parenting to the member first lets fireSourcePosition be given in member space.
        // Unparenting afterwards keeps the world position, so localPosition then equals the world
        // position.
        transform.SetParent (member.transform);
        this.targetGun = targetGun.gun;
        transform.localPosition = member.fireSourcePosition;
        // A miss lands within 0.5 of the target on x and z, and 0.1 to 0.5 below it; a hit lands
        // 0.5 to 1.5 above it.
        targetPosition = fireTargetPosition + (isMiss ? new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, -0.1f), Random.Range (-0.5f, 0.5f)) : new Vector3 (0f, Random.Range (0.5f, 1.5f)));
        targetController = targetGun;
        transform.SetParent (null);

        this.isMiss = isMiss;
        this.damage = damage;
        this.isCrit = isCrit;
        startPosition = transform.localPosition;
        distance = Vector3.Distance (transform.position, targetPosition);
        // Travel time in seconds; e.g. distance 5 at speed 20 gives 0.25 s.
        totalTime = distance / speed;
        startTime = Time.time;
        gameObject.SetActive (true);
        // Converts the z-over-x slope between start and target to degrees. 360 is added when
        // firing toward negative x, and the sum is halved for the z rotation. E.g. slope 1 toward
        // +x gives 45 and a rotation of 22.5.
        float atan = 57.29578f * Mathf.Atan ((startPosition.z - targetPosition.z) / (startPosition.x - targetPosition.x));
        if (startPosition.x > targetPosition.x) {
            atan += 360f;
        }

        transform.localEulerAngles = new Vector3 (20f, 0f, atan / 2f);
        // Hit fires after CeilToInt(totalTime / fixedDeltaTime) - 1 ticks; e.g. 0.25 s at 0.02 s
        // steps gives 13 - 1 = 12.
        AddFixedTimer (Hit, Mathf.CeilToInt (totalTime / Time.fixedDeltaTime) - 1, 0, FixedTimerType.BuffCondition);
    }

    void Hit () {
        if (hitEffect != EffectType.@null)
            BattleController.Instance.CreateEffect (hitEffect, transform, Vector3.zero, false, 0);

        ArmorDefenseType armorDefenseType = ArmorDefenseType.All_None;
        // Only piercing above the shooter's base armorPiercing counts. A target with no armor gets
        // All_None whatever the piercing.
        int tempPiercing = memeberController.gun.piercing - memeberController.gun.info.armorPiercing;
        if (targetGun.armor <= 0) {
            armorDefenseType = ArmorDefenseType.All_None;
        } else if (tempPiercing <= 0 && targetGun.armor > 0) {
            armorDefenseType = ArmorDefenseType.None_Defense;
        } else if (tempPiercing > 0 && targetGun.armor > 0 && !isCrit) {
            armorDefenseType = ArmorDefenseType.Armor_Defense;
        } else if (tempPiercing > 0 && targetGun.armor > 0 && isCrit) {
            armorDefenseType = ArmorDefenseType.Armor_Defense_Crit;
        }

        if (targetController != null) {
            targetController.Hurted (damage, false, isCrit, isMiss, armorDefenseType);

        }

        if(damage>0){
            if (armorDefenseType == ArmorDefenseType.None_Defense){
                AudioBT sound = AudioBT.BT_BulletSputtering_1;
                CommonAudioController.PlayBattle(sound);
            }else{
                // Random.Range with int bounds excludes the maximum, so sounds on hits use AudioBT
                // values 6 to 8, and sounds on misses use values 0 to 3.
                CommonAudioController.PlayBattle((AudioBT)Random.Range(6, 9));
            }
        }

        if (isMiss){
            CommonAudioController.PlayBattle((AudioBT)Random.Range(0, 4));
        }

        gameObject.SetActive (false);
        // Goes back to the shooter's pool, where a later Init reactivates it.
        memeberController.listBulletPool.Enqueue (this);
    }
}
