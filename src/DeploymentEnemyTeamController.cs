using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GF.Battle;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An enemy team on the deployment map: its enemy guns, its floating power panel, its moves in the
/// enemy phase and what the night fog lets the player see of it.
/// </summary>
public class DeploymentEnemyTeamController : DeploymentTeamController, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
    public EnemyTeamInfo enemyTeamInfo;

    /// <summary>
    /// Filled by DeploymentController.CreateTeam from the team's enemy rows.
    /// </summary>
    public List<EnemyGun> enemyGuns = new List<EnemyGun>();

    /// <summary>
    /// Sum of the enemy guns' power at the team's current level; Init recomputes it.
    /// </summary>
    public int EnemyTeamPower
    {
        get;
        private set;
    }

    /// <summary>
    /// Life of the team's boss, 0 for a team without one. It is carried to the spot the team moves
    /// to and stored on the spot when the mission starts.
    /// </summary>
    public int bossHP
    {
        get
        {
            EnemyGun boss = enemyGuns.Find(g => g.IsBoss());
            return boss != null ? boss.life : 0;
        }
    }

    private bool showingInfo;

    private void Awake()
    {
        belong = Belong.enemy;
    }

    /// <summary>
    /// The floating panel needs the team id and the enemy guns, which CreateTeam sets after the
    /// component is made, so it is built here.
    /// </summary>
    private void Start()
    {
        DeploymentEnemyFloatingSpotInfo info = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/DeploymentEnemyTeamInformationPanel", ".prefab") as GameObject).GetComponent<DeploymentEnemyFloatingSpotInfo>();
        info.transform.SetParent(DeploymentUIController.Instance.holderTeamInfo, false);
        info.isBoss = enemyGuns.Exists(g => g.IsBoss());
        floatingTeamInfo = info;
        floatingTeamInfo.Init(teamId, this);
        floatingTeamInfo.UpdateInfo();
    }

    private void OnDestroy()
    {
        if (floatingTeamInfo)
        {
            Destroy(floatingTeamInfo.gameObject);
        }
    }

    /// <summary>
    /// Re-levels every enemy gun for the side that holds the team's spot (the belong and turn level
    /// corrections) and sums their power.
    /// </summary>
    public void Init()
    {
        SpotAction spotAction = currentSpot != null ? currentSpot.spotAction : null;
        int power = 0;
        foreach (EnemyGun gun in enemyGuns)
        {
            gun.Init(currentBelong, 0, spotAction);
            power += gun.EnemyPower;
        }
        EnemyTeamPower = power;
    }

    /// <summary>
    /// Walks from one spot to the next in one second, facing the way it goes. The caller moves the
    /// team's data at once; when the walk ends, an attack on a friendly team opens the battle
    /// (the enemy phase resumes after it), otherwise the next queued enemy move is played.
    /// </summary>
    public void Move(DeploymentSpotController from, DeploymentSpotController to)
    {
        isMoving = true;
        if (from.Show || to.Show)
        {
            DeploymentController.TriggerRefreshBattleMessageEvent(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.敌人正在从_47) + from.spotInfo.id + Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.移动到_48) + to.spotInfo.id);
        }
        PlayAnimation("move");
        startPos = transform.localPosition;
        targetPos = to.transform.localPosition - new Vector3(0, 0, 1);
        startTime = Time.time;
        if (targetPos.x < startPos.x)
        {
            spineHolder.localScale = new Vector3(-100f, 100f, 1f);
        }
        TweenCallback onComplete = delegate
        {
            isMoving = false;
            PlayAnimation("wait");
            spineHolder.localScale = new Vector3(100f, 100f, 1f);
            if (GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night)
            {
                ShowBlood(currentSpot.Show, 0.5f, 0f);
                ShowSpecialEffect(currentSpot.Show);
            }
            if (GameData.CheckEngage())
            {
                DeploymentController.TriggerRefreshBattleMessageEvent(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.我方梯队遭遇敌人进攻_50));
                CommonController.GotoScene("Battle");
            }
            else
            {
                DeploymentController.TriggerEnemyMoveEvent();
            }
        };
        transform.DOLocalMove(targetPos, 1f, false).SetEase(Ease.Linear).OnComplete(onComplete).Play<Tweener>();
    }

    /// <summary>
    /// Night maps draw the model with the shader that hides it outside lit areas.
    /// </summary>
    public void SwitchTime(bool isNight)
    {
        if (spineHolder == null)
        {
            return;
        }
        MeshRenderer meshRenderer = spineHolder.GetComponent<MeshRenderer>();
        if (meshRenderer != null && meshRenderer.sharedMaterial != null)
        {
            meshRenderer.sharedMaterial.shader = Shader.Find(isNight ? "Spine/SkeletonGhostHide" : "Spine/SkeletonGhost");
        }
    }

    /// <summary>
    /// Fades the floating power panel in or out over duration seconds after delay; a hidden panel
    /// is switched off at the end.
    /// </summary>
    public void ShowBlood(bool show, float duration, float delay)
    {
        if (floatingTeamInfo == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        StartCoroutine(FadeBlood(show, duration, delay));
    }

    private IEnumerator FadeBlood(bool show, float duration, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        if (floatingTeamInfo == null)
        {
            yield break;
        }
        if (show)
        {
            floatingTeamInfo.gameObject.SetActive(true);
        }
        CanvasGroup group = floatingTeamInfo.canvasGroup;
        if (group != null)
        {
            float from = group.alpha;
            float to = show ? 1f : 0f;
            float time = 0f;
            while (time < duration)
            {
                time += Time.deltaTime;
                group.alpha = Mathf.Lerp(from, to, time / duration);
                yield return null;
                if (floatingTeamInfo == null)
                {
                    yield break;
                }
            }
            group.alpha = to;
        }
        if (!show)
        {
            floatingTeamInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the team's model only where the player can see: on night maps a team on a spot out of
    /// sight stays hidden.
    /// </summary>
    public void ShowSpecialEffect(bool show)
    {
        if (spineHolder != null)
        {
            spineHolder.gameObject.SetActive(show);
        }
    }

    private void PlayAnimation(string animationName)
    {
        if (skeletonAnimation == null || skeletonAnimation.state == null)
        {
            return;
        }
        if (skeletonAnimation.skeleton.Data.Animations.Exists(anim => anim.Name == animationName))
        {
            skeletonAnimation.state.SetAnimation(0, animationName, true);
        }
    }

    /// <summary>
    /// Holding the team shows what it is made of, while no echelon of the player is selected.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (DeploymentController.Instance.currentSelectedTeam == null && currentSpot != null && currentSpot.Show)
        {
            DeploymentEnemyInfo.Instance.Show(teamId, currentBelong);
            showingInfo = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (showingInfo)
        {
            showingInfo = false;
            DeploymentEnemyInfo.Instance.Hide();
        }
    }

    /// <summary>
    /// With an echelon selected, a tap on the enemy orders the attack; a tap that ends a map drag
    /// is ignored.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (DeploymentMapDragController.Instance != null && DeploymentMapDragController.Instance.isDrag)
        {
            return;
        }
        if (!DeploymentController.isDeplyment && DeploymentController.Instance.currentSelectedTeam != null)
        {
            DeploymentController.TriggerSelectEnemyEvent(this);
        }
    }
}
