/*
 * Holds a team token on the deployment map: the spot it stands on, its owner and its Spine figure.
 * Capture playback switches its current action owner through ChangeCurrentSpotAction, which calls
 * the registered handler only on a real change.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using DG.Tweening;

public class DeploymentTeamController : MonoBehaviour
{
    /// <summary>
    /// Movement fields used by StartLerp: it stamps startTime and sets isMoving.
    /// </summary>
    public float speed = 2.5f;      //移动速度

    public GameObject prefabFloatingInfo;

    public DeploymentFloatingTeamInfo floatingTeamInfo;

    public Transform spineHolder;

    public SkeletonAnimation skeletonAnimation;

    public Vector3 startPos;

    public Vector3 targetPos;

    public DeploymentSpotController currentSpot;
    /// <summary>
    /// 队伍ID，别用遍历实例、查找实例的方法来判断序号
    /// 在任何时候都不要改变其id
    /// </summary>
    public int teamId = 0;
    /// <summary>
    /// 归属
    /// </summary>
    public Belong belong;

    public float startTime;

    public bool isMoving = false;
    /// <summary>
    /// 当前行为的归属，非联盟需要用到
    /// </summary>
    public Belong currentBelong;

    public Action currentBelongChangeHandle;

    private void Start()
    {

    }
    /// <summary>
    /// 改变当前归属
    /// </summary>
    /// <param name="belong"></param>
    public void ChangeCurrentSpotAction(Belong belong)
    {
        // Repeating the same owner triggers nothing, so the handler runs once per change.
        if (currentBelong != belong)
        {
            currentBelong = belong;
            if (currentBelongChangeHandle != null)
            {
                currentBelongChangeHandle();
            }
        }
    }

    public void SetFloatInfoPosition()
    {
    }



    /// <summary>
    /// 启动线性插值
    /// </summary>
    private void StartLerp()
    {
        CommonAudioController.PlayUI(AudioUI.UI_footstep);
        isMoving = true;
        startTime = Time.time;
    }
    /// <summary>
    /// 对齐到当前点
    /// </summary>
    public void AlignToSpot()
    {
        // Sits one unit lower on the local z axis than the spot, placing the token in front of it.
        transform.localPosition = currentSpot.transform.localPosition - new Vector3(0, 0, 1);
    }

    internal void Grow()
    {
        if (GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night)
        {
            // Night maps swap the shared material's shader, which affects every renderer using
            // that material.
            spineHolder.GetComponent<MeshRenderer>().sharedMaterial.shader = Shader.Find("Spine/SkeletonGhostHide");
        }
        // The figure starts at zero scale and grows to 100 after a 0.4 s delay over 0.8 s.
        spineHolder.localScale = new Vector3(0, 0, 1);

        spineHolder.DOScale(new Vector3(100, 100, 1), 0.8f).SetDelay(0.4f).SetEase(Ease.InOutBack).Play();        // 从点上部署出来
    }
}
