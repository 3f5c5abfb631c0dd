/*
 * Particle bullet that flies from a start point to a target. Its particle lifetime is scaled to
 * the distance, so speed stays the same at any range. Init places and rotates the object, then
 * schedules OnBulletHit after that lifetime. OnBulletHit plays the hit sound, runs the callback
 * and schedules destruction.
 */
using UnityEngine;
using GF;
using System;
using GF.Battle;

public class ParticleBulletController : MyMonoBehaviour
{
    /// <summary>
    /// Distance at which the particle system's own lifetime is used unchanged.
    /// </summary>
    private const float STANDART_DISTANCE = 11;

    protected ParticleSystem psBullet;

    private Action hitCallback;
    private float destroyDelay;
    protected Vector3 startPosition;
    protected Vector3 targetPosition;
    private AudioBT hitAudio;

    /// <summary>
    /// 初始化方法
    /// </summary>
    /// <param name="startPosition">起始位置</param>
    /// <param name="targetPosition">全局位置</param>
    /// <param name="hitCallback">击中后的回调</param>
    /// <param name="destroyDelay">击中后销毁延迟</param>
    public void Init(Vector3 startPosition, Vector3 targetPosition, Action hitCallback = null, float destroyDelay = 5, AudioBT startAudio = AudioBT.@null, AudioBT hitAudio = AudioBT.@null)
    {
        CommonAudioController.PlayBattle(startAudio);
        this.hitAudio = hitAudio;
        this.hitCallback = hitCallback;
        this.destroyDelay = destroyDelay;
        this.startPosition = startPosition;
        this.targetPosition = targetPosition;
        psBullet = GetComponent<ParticleSystem>();
        transform.position = startPosition;
        RotateBullet();
        float distance = Vector3.Distance(startPosition, targetPosition);
        // For example, a 0.5 s lifetime over 22 units becomes 0.5 × 22 / 11 = 1 s. A distance of 0
        // gives a lifetime of 0. The new value is written back, so a second Init call would scale
        // it again.
        psBullet.startLifetime = psBullet.startLifetime * distance / STANDART_DISTANCE;//以标准距离调整颗粒的飞行时间，确保速度一致
        // The hit fires after the scaled lifetime in fixed steps: ceil(1 / 0.02) = 50 when
        // fixedDeltaTime is 0.02.
        AddFixedTimer(OnBulletHit, Mathf.CeilToInt(psBullet.startLifetime / Time.fixedDeltaTime), 0, FixedTimerType.Default);
    }

    protected virtual void RotateBullet()
    {
        //粒子效果先左后右，右倾为起始位置靠前，所以需要垂直翻转
        if (startPosition.x - targetPosition.x > 0)
        {
            transform.Rotate(new Vector3(0f, 180f, 0f));
        }
        // The heading on the XZ plane, in degrees. For a start of (0,0,0) and a target of (5,0,5):
        // atan(-5 / -5) = 45°, so no flip and a -45° turn about y. Equal x values divide by zero,
        // giving ±90°, or NaN when z is also equal.
        float angle = 57.29578f * Mathf.Atan((startPosition.z - targetPosition.z) / (startPosition.x - targetPosition.x));
        NDebug.Log("bullet angle: " + angle, "");
        transform.Rotate(0f, -angle, 0f);
    }

    private void OnBulletHit()
    {
        //销毁自身
        AddFixedTimer(delegate()
        {
            Destroy(gameObject);
        }, Mathf.CeilToInt(destroyDelay / Time.fixedDeltaTime), 0, FixedTimerType.Default);
        CommonAudioController.PlayBattle(hitAudio);

        if (hitCallback != null)
        {
            hitCallback();
        }
    }
}
