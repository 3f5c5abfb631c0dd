/*
 * Base for thrown objects. Init stores the thrower, its gun and the enemy team, places the object
 * and schedules OnBoom after duration seconds counted in fixed steps. Meanwhile Update carries it
 * each frame along an arc to targetPosition and spins it. The first Init plays the audio callback
 * and starts at the thrower. The second starts from a given position and angle. Subclasses
 * override OnBoom to stop the flight and run the OnSkill hooks with their own timers.
 */
using UnityEngine;
using GF.Battle;

public class ThrowController : MyMonoBehaviour
{
    /// <summary>
    /// 造成伤害的部队
    /// </summary>
    public BattleCharacterController sourceCharacter;

    /// <summary>
    /// 造成伤害的部队 的枪
    /// </summary>
    protected Gun sourceGun;

    /// <summary>
    /// 造成伤害的部队 的敌方数据
    /// </summary>
    protected BattleFieldTeamHolder enemyTeamData;

    /// <summary>
    /// 手雷图片
    /// </summary>
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// 总旋转速度 度/固定帧
    /// </summary>
    public Vector3 routeSpeed = new Vector3(0, 0, -30);

    /// <summary>
    /// 飞行总时长
    /// </summary>
    public float duration;

    /// <summary>
    /// 抛物线高度
    /// </summary>
    public float height;

    /// <summary>
    /// 初速度
    /// </summary>
    protected Vector3 speed;

    protected Vector3 targetPosition;

    public Transform target;

    protected bool isFlying = true;

    private float startTime;

    private Vector3 startPostion;

    public delegate void Audioer();

    Audioer mAudioer;
    /// <summary>
    /// Runs only while isFlying. routeSpeed is in degrees per fixed step, scaled by
    /// deltaTime/fixedDeltaTime: a 0.01 s frame with 0.02 s steps turns by -15 degrees.
    /// </summary>
    void Update()
    {
        if (isFlying)
        {
            // 这个速度只和时间有关
            transform.localEulerAngles += routeSpeed * Time.deltaTime / Time.fixedDeltaTime;

            // t is 0 at launch and 1 after duration seconds. Mathf.Lerp clamps it for x and z, but
            // the height formula uses it as is.
            float t = (Time.time - startTime) / duration;

            // With t2 = 2t, the height above the start is height·t2·(2 − t2): 0 at t 0, height at
            // t 0.5, and 0 again at t 1.
            float t2 = t * 2;

            transform.localPosition = new Vector3(
                Mathf.Lerp(startPostion.x, targetPosition.x, t),
                (2 * height * t2) - (height * t2 * t2) + startPostion.y,
                Mathf.Lerp(startPostion.z, targetPosition.z, t));
        }
    }

    /// <summary>
    /// 该方法用于战斗效果表现
    /// </summary>
    /// <param name="sourceCharacter">造成伤害的部队</param>
    public void Init(BattleCharacterController sourceCharacter, Vector3 targetPosition, Audioer audioer)
    {
        // With no thrower this overload returns and leaves the object alive, while the other
        // overload destroys it.
        if (sourceCharacter == null)
        {
            return;
        }

        this.targetPosition = targetPosition;
        this.sourceCharacter = sourceCharacter;
        sourceGun = sourceCharacter.gun;
        enemyTeamData = sourceCharacter.enemyTeamData;

        mAudioer = audioer;

        ToFlay();
    }

    void ToFlay()
    {
        startTime = Time.time;

        if (sourceCharacter == null)
        {
            Destroy(gameObject);
            return;
        }

        this.transform.position = sourceCharacter.transform.position;
        startPostion = this.transform.position;

        float distance = Vector3.Distance(this.transform.position, targetPosition);
        float speed = distance / duration;

        mAudioer();

        // duration becomes fixed steps, rounded up: 1 s at 0.02 s per step gives 50.
        AddFixedTimer(OnBoom, Mathf.CeilToInt(duration / Time.fixedDeltaTime));
    }

    /// <summary>
    /// 该方法用于战斗效果表现
    /// </summary>
    /// <param name="sourceCharacter">造成伤害的部队</param>
    public void Init(BattleCharacterController sourceCharacter, Vector3 startPosition_R, float startRotation, Vector3 targetPosition)
    {
        startTime = Time.time;

        if (sourceCharacter == null)
        {
            Destroy(gameObject);
            return;
        }

        this.targetPosition = targetPosition;
        this.sourceCharacter = sourceCharacter;
        sourceGun = sourceCharacter.gun;
        enemyTeamData = sourceCharacter.enemyTeamData;

        this.transform.position = startPosition_R;
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, startRotation));
        startPostion = startPosition_R;

        float distance = Vector3.Distance(this.transform.position, targetPosition);
        float speed = distance / duration;

        AddFixedTimer(OnBoom, Mathf.CeilToInt(duration / Time.fixedDeltaTime));
    }

  void OnDestroy()
  {
         StopFixedTimer();
  }
  

    public virtual void OnBoom()
    {
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, 0.1f,
            this.transform.localPosition.z);
        print("BOOM!");
        isFlying = false;
    }

    public virtual void OnSkill()
    {

    }

    public virtual void OnSkillRepeating()
    {

    }
    public virtual void OnSkillEnd()
    {

    }

}
