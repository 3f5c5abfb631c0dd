/*
 * Flies a missile in three timed legs: up from startPosition to a raised idlePosition, a pause,
 * then down onto a randomly offset point in the chosen grid cell. Init schedules idle at 30 fixed
 * steps, the drop at 60 and OnBoom at 75. Update moves the object for whichever leg status names.
 * OnSkill hides the sprite, stops the trail, removes the area marker, calls Scout on a
 * still-existing thrower and destroys the object 60 steps later.
 */
using UnityEngine;
using GF.Battle;


public class WeaverSkillGrenadeController : MyMonoBehaviour
{
    BattleCharacterController sourceCharacter;

    public SpriteRenderer spriteRenderer;

    public ParticleSystem trailParticle;

    Vector3 targetPosition;

    Vector3 startPosition;

    Vector3 idlePosition;

    float startTime;

    /// <summary>
    /// Starts as up, the first enum value, so the missile rises at once.
    /// </summary>
    Status status;

    public GameObject explosionArea;

    public void Init(BattleCharacterController sourceCharacter, GridPos pos, Vector3 startPosition)
    {
        explosionArea = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Battle/爆炸范围", ".prefab") as GameObject);
        explosionArea.transform.position = BattleData.GetPositionFromGrid(pos, true);
        this.targetPosition = explosionArea.transform.position + new Vector3(Random.Range(-0.25f, 0.25f), 0, Random.Range(-0.75f, 0.75f));
        AddFixedTimer(() => { status = Status.idle; }, 30);
        AddFixedTimer(() => {
            status = Status.down;
            startTime = Time.time;
            this.transform.localEulerAngles += new Vector3(0, 0, 120);
        }, 60);
        AddFixedTimer(OnBoom, 75);

        this.sourceCharacter = sourceCharacter;
        this.startPosition = startPosition;
        this.idlePosition = startPosition + new Vector3(-3, 7, Random.Range(-2f, 2f));
        startTime = Time.time;
    }

    enum Status
    {
        up,
        idle,
        down
    }

    void Update()
    {
        switch (status)
        {
            case Status.up:
                // Doubling the elapsed time makes each leg take 0.5 s, and Lerp then holds at the
                // end point.
                transform.position = Vector3.Lerp(startPosition, idlePosition, (Time.time - startTime) * 2);
              break;
            case Status.idle:
              break;
            case Status.down:
                transform.position = Vector3.Lerp(idlePosition, targetPosition, (Time.time - startTime) * 2);
              break;
            default:
              break;
        }
    }

    public void OnBoom()
    {
        this.transform.position = targetPosition;

        BattleController.Instance.CreateEffect(EffectType.飞弹爆炸, this.transform, new Vector3(0, 0f, 0), false, -2);
        CommonAudioController.PlayBattle(AudioBT.BT_grenade_explode);
        OnSkill();
    }

    public void OnSkill()
    {
        // 计算伤害
      int damage = (int)(sourceCharacter.gun.pow * 0.8f);

        spriteRenderer.enabled = false;
        trailParticle.Stop();
        Destroy(explosionArea);
          AddFixedTimer(()=>{Destroy(gameObject);}, 60);

        if (sourceCharacter)
        {
            sourceCharacter.Scout();
        }
    }

}
