/*
 * Shows a full-screen boss skill cut-in over the battle UI: a background strip sweeps in and
 * opens, the character art and three text labels slide across, and the camera moves in on the
 * caster's spine object. The single instance is built on first use from a prefab placed under the
 * object named Canvas. Awake finds the child parts by name so that TriggerSkill can drive them.
 * TriggerSkill is a coroutine that the caller must start. It sets the static playCutIn flag and
 * hides the damage UI until its unscaled 1.2 s ending, then clears the flag and shows the UI
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GF;
using GF.Battle;
using System.Collections;
using System;

/// <summary>
/// 战斗exSkill过场立绘控制器
/// </summary>
public class BattleBossSkillBackgroundController : MonoBehaviour
{
    /// <summary>
    /// 是否正在播放立绘过场动画
    /// </summary>
    public static bool playCutIn = false;

    /// <summary>
    /// 普通背景色
    /// </summary>
    private Material baseMaterial = null;
    /// <summary>
    /// 反方向背景色
    /// </summary>
    private Material baseMaterial1 = null;
    /// <summary>
    /// 立绘图片
    /// </summary>
    private Image picImage = null;
    /// <summary>
    /// 立绘对象
    /// </summary>
    private RectTransform rectTransform = null;
    /// <summary>
    /// 立绘背景对象
    /// </summary>
    private RectTransform background = null;
    /// <summary>
    /// 枪型图鉴编号Text
    /// </summary>
    private Text GunCode = null;
    /// <summary>
    /// 技能名Text
    /// </summary>
    private Text SkillName = null;
    /// <summary>
    /// 枪型名Text
    /// </summary>
    private Text GunType = null;
    /// <summary>
    /// camera
    /// </summary>
    private Transform CameraTransform = null;

    /// <summary>
    /// Written by Awake as well as by the getter. DestorySelf sets it back to null, so the next
    /// Instance access builds a fresh copy from the prefab.
    /// </summary>
    private static BattleBossSkillBackgroundController instance = null;
    /// <summary>
    /// 立绘背景动画控制器
    /// </summary>
    public static BattleBossSkillBackgroundController Instance
    {
        get
        {
            if (instance == null)
            {
                //实例化对象
                NDebug.Log("实例化立绘背景", "");
                // The prefab must carry this component, and a GameObject named Canvas must exist;
                // otherwise a null is dereferenced and a NullReferenceException follows.
                instance = Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Battle/BattleBossSkill", ".prefab", null)).GetComponent<BattleBossSkillBackgroundController>();
                // Passing false for worldPositionStays makes the zero position, identity rotation
                // and unit scale below relative to the canvas.
                instance.transform.SetParent(GameObject.Find("Canvas").transform, false);
                instance.transform.localPosition = Vector3.zero;
                instance.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                instance.transform.localScale = Vector3.one;
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        // Child names must match exactly: transform.Find returns null for a missing child, and the
        // chained GetComponent then throws.
        background = transform.Find("BackGround").GetComponent<RectTransform>();
        GunCode = transform.Find("TextGunCode").GetComponent<Text>();
        SkillName = transform.Find("TextSkillName").GetComponent<Text>();
        this.GunType = transform.Find("TextGunType").GetComponent<Text>();
        rectTransform = transform.Find("Pic").GetComponent<RectTransform>();
        // The art Image is the first child of Pic. It waits off to the right at x 2000 until a
        // skill plays.
        picImage = transform.Find("Pic").GetChild(0).GetComponent<Image>();
        picImage.transform.localPosition = new Vector3(2000f, -160f, 0f);
        // Camera.main is read once here, so every cut-in moves the camera that was main when Awake
        // ran.
        CameraTransform = Camera.main.transform;
    }

    /// <summary>
    /// Plays the cut-in over 15 rendered frames and then 1.2 s of unscaled time. Every tween uses
    /// SetUpdate(true), so it runs even when timeScale is zero. The spine's mesh renderers are
    /// lifted to sorting order 11 for the duration and then set to 0, not restored. The handle
    /// argument is never invoked here.
    /// </summary>
    public IEnumerator TriggerSkill(Transform spine, string pic, string skillName, string gunType, string gunCode, Action handle = null)
    {
        // Only the end of this coroutine clears the flag and shows the damage UI again, so a
        // coroutine stopped early leaves both as set here.
        playCutIn = true;
        // Restores full opacity, because the previous run ended with these elements faded to 0.
        background.SetFade(1f);
        GunCode.transform.SetFade(1f);
        this.GunType.transform.SetFade(1f);
        this.SkillName.transform.SetFade(1f);
        BattleUIDamageController.Instance.gameObject.SetActive(false);

        //反方向背景动画初始化
        picImage.transform.localPosition = new Vector3(2500f, -590, 0f);
        // The labels start off-screen on opposite sides: gun code and type at x 1500 on the right,
        // the skill name at x -1700 on the left.
        GunCode.transform.localPosition = new Vector3(1500f, -240f, 0f);
        this.GunType.transform.localPosition = new Vector3(1500f, -380f, 0f);
        SkillName.transform.localPosition = new Vector3(-1700f, 250f, 0f);
        GunCode.text = gunCode;
        this.GunType.text = gunType;
        SkillName.text = skillName;

        // Sorting order 11 applies to every mesh renderer under the spine, inactive ones included,
        // for the length of the cut-in.
        SetLayer(spine, 11);

        Vector3 originalPosition = CameraTransform.localPosition;

        // Moves the camera in world space to a fixed offset from the spine over 0.5 s, also on
        // unscaled time.
        CameraTransform.DOMove(spine.position + new Vector3(1.25f, 3.5f, -8f), 0.5f).SetUpdate(true).Play();

        // The background starts 2100 to the right as a 25-unit-high strip. It slides to the centre
        // in 0.2 s, then grows to 2000 high over the next 0.3 s, so it is fully open at 0.5 s.
        background.transform.localPosition = new Vector3(2100, 0, 0);
        background.sizeDelta = new Vector2(2084, 25f);
        background.transform.DOLocalMove(Vector3.zero,0.2f).SetUpdate(true).SetEase(Ease.InCubic).Play();
        background.DOSizeDelta(new Vector2(2084, 2000f), 0.3f).SetDelay(0.2f).SetUpdate(true).Play();

        // Waits 15 rendered frames, not seconds, so this pause changes with frame rate. All the
        // timings below count from the end of this loop.
        for (int i = 0; i < 15; i++)
        {
            yield return null;
        }
        // Loads the prefab at "BossSkillPic/" plus pic, whose DialoguePicHolder puts its sprite
        // into picImage. A missing prefab returns null here and throws on GetComponent.
        GameObject gameLoadPic = (GameObject)ResManager.GetObjectByPath("BossSkillPic/" + pic, ".prefab", null);
        gameLoadPic.GetComponent<DialoguePicHolder>().SetSprite(picImage, 0);
        picImage.material.SetFloat("_UseClip", 0f);
        // Alpha is set to 0 so the DOFade below starts from invisible.
        picImage.color = new Vector4(1f, 1f, 1f, 0f);
        //立绘图片动画
        picImage.transform.DOLocalMove(new Vector3(700, -590, 0), 0.8f).SetUpdate(true).SetEase(Ease.OutCubic).Play();
        picImage.transform.DOLocalMove(new Vector3(500f, -590f, 0f), 0.3f).SetDelay(0.8f).SetUpdate(true).SetEase(Ease.InCubic).Play();
        picImage.DOFade(1f, 0.5f).SetUpdate(true).SetEase(Ease.OutCubic).Play();
        picImage.DOFade(0f, 0.3f).SetDelay(0.8f).SetUpdate(true).SetEase(Ease.InCubic).Play();

        //枪名动画
        GunCode.transform.DOLocalMove(new Vector3(-300f, -240f, 0f), 0.3f).SetUpdate(true).SetEase(Ease.OutCubic).Play();
        this.GunType.transform.DOLocalMove(new Vector3(-300f, -380f, 0f), 0.3f).SetUpdate(true).SetEase(Ease.OutCubic).Play();
        SkillName.transform.DOLocalMove(new Vector3(-300f, 250f, 0f), 0.3f).SetUpdate(true).SetEase(Ease.OutCubic).Play();
        GunCode.transform.DOLocalMove(new Vector3(-500f, -240f, 0f), 0.5f).SetDelay(0.2f).SetUpdate(true).Play();
        this.GunType.transform.DOLocalMove(new Vector3(-500f, -380f, 0f), 0.5f).SetDelay(0.2f).SetUpdate(true).Play();
        SkillName.transform.DOLocalMove(new Vector3(-100f, 250f, 0f), 0.5f).SetDelay(0.2f).SetUpdate(true).Play();
        GunCode.transform.DOLocalMove(new Vector3(-1000f, -240f, 0f), 0.3f).SetDelay(0.8f).SetEase(Ease.InCubic).SetUpdate(true).Play();
        this.GunType.transform.DOLocalMove(new Vector3(-1000f, -380f, 0f), 0.3f).SetDelay(0.8f).SetEase(Ease.InCubic).SetUpdate(true).Play();
        SkillName.transform.DOLocalMove(new Vector3(400f, 250f, 0f), 0.3f).SetDelay(0.8f).SetEase(Ease.InCubic).SetUpdate(true).Play();
        GunCode.DOFade(0f, 0.3f).SetDelay(0.8f).SetEase(Ease.InCubic).SetUpdate(true).Play();
        this.GunType.DOFade(0f, 0.3f).SetDelay(0.8f).SetEase(Ease.InCubic).SetUpdate(true).Play();
        SkillName.DOFade(0f, 0.3f).SetDelay(0.8f).SetEase(Ease.InCubic).SetUpdate(true).Play();

        //Camera
        CameraTransform.DOLocalMove(new Vector3(0f, 0f, -1.2f), 0.4f).SetDelay(0.8f).SetUpdate(true).Play();

        //closeAnim
        background.gameObject.GetComponent<Image>().DOFade(0f, 0.4f).SetDelay(0.8f).SetUpdate(true).Play();

        // 1.2 s of unscaled time covers the 0.8 s hold plus the 0.4 s exit tweens before the state
        // is reset.
        float exitEndTime = Time.realtimeSinceStartup + 1.2f;
        // Measures real time, so the wait matches the SetUpdate(true) tweens even while timeScale
        // is zero.
        while (Time.realtimeSinceStartup < exitEndTime)
        {
            yield return null;
        }
        SetLayer(spine, 0);
        BattleUIDamageController.Instance.gameObject.SetActive(true);
        playCutIn = false;
        yield break;
    }

    /// <summary>
    /// Calls handle, if one is given, after the coroutine's single yield.
    /// </summary>
    private IEnumerator CastSkill(int delay, Action handle = null)
    {
        yield return delay;
        if (handle != null)
        {
            handle();
        }
        yield break;
    }

    /// <summary>
    /// Sets one sortingOrder on every MeshRenderer under trans, inactive children included.
    /// </summary>
    private void SetLayer(Transform trans, int order)
    {
        var mrs = trans.GetComponentsInChildren<MeshRenderer>(true);
        foreach (var item in mrs)
        {
            item.sortingOrder = order;
        }
    }

    /// <summary>
    /// Because instance is cleared, the Instance getter rebuilds the controller from the prefab on
    /// its next access.
    /// </summary>
    private void DestorySelf()
    {
        Destroy(gameObject);
        instance = null;
    }
}
