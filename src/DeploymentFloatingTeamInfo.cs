using System.Collections.Generic;
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating panel of a team on the deployment map: echelon number, life of the whole team, an
/// exhausted-supply warning and the damaged notice. It lives under
/// DeploymentUIController.holderTeamInfo and follows its team on screen; the map zoom fades it.
/// DeploymentEnemyFloatingSpotInfo shows an enemy team's power instead.
/// </summary>
public class DeploymentFloatingTeamInfo : MonoBehaviour
{
    public int teamId;

    public DeploymentTeamController deploymentTeamController;

    /// <summary>
    /// The guns of the team; for an enemy team its enemy guns.
    /// </summary>
    public List<Gun> listGunInTeam = new List<Gun>();

    public CanvasGroup canvasGroup;

    /// <summary>
    /// Needs the team id, so the team calls it from its Start, after the id is set.
    /// </summary>
    public void Init(int teamId, DeploymentTeamController deploymentTeamController)
    {
        this.teamId = teamId;
        this.deploymentTeamController = deploymentTeamController;
        if (canvasGroup == null)
        {
            canvasGroup = transform.GetComponent<CanvasGroup>();
        }
        RefreshGuns();
        SetPosition();
    }

    private void RefreshGuns()
    {
        DeploymentEnemyTeamController enemyTeam = deploymentTeamController as DeploymentEnemyTeamController;
        if (enemyTeam != null)
        {
            listGunInTeam = new List<Gun>(enemyTeam.enemyGuns);
            return;
        }
        listGunInTeam = GameData.listGun.FindAll(g => g.teamId == teamId);
        listGunInTeam.Sort((left, right) => left.location.CompareTo(right.location));
    }

    /// <summary>
    /// The notice marks a team with a damaged member, which can be repaired on a deployable spot.
    /// </summary>
    public void ShowNotice(bool show)
    {
        transform.Find("Notice").gameObject.SetActive(show);
    }

    /// <summary>
    /// Re-reads the team: the bar is the summed life over the summed maximum life, and a member
    /// with no ammo or no rations left raises the warning (ammo first). Simulation missions use no
    /// supplies, so they show no warning.
    /// </summary>
    public virtual void UpdateInfo()
    {
        RefreshGuns();
        transform.Find("Team/Text").GetComponent<Text>().text = teamId.ToString();

        int life = 0;
        int maxLife = 0;
        bool noAmmo = false;
        bool noMre = false;
        foreach (Gun gun in listGunInTeam)
        {
            life += gun.life;
            maxLife += gun.maxLife;
            noAmmo |= gun.ammo <= 0;
            noMre |= gun.mre <= 0;
        }
        transform.Find("Life/Bar").GetComponent<Image>().fillAmount = maxLife > 0 ? (float)life / maxLife : 0f;

        string warning = string.Empty;
        if (GameData.currentSelectedMissionInfo.missionType != MissionType.simulation)
        {
            if (noAmmo)
            {
                warning = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.弹药耗尽_32);
            }
            else if (noMre)
            {
                warning = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.口粮耗尽_33);
            }
        }
        Transform supply = transform.Find("Supply");
        supply.gameObject.SetActive(warning != string.Empty);
        supply.Find("Text").GetComponent<Text>().text = warning;
    }

    private void Update()
    {
        if (deploymentTeamController == null)
        {
            return;
        }
        SetPosition();
        if (canvasGroup != null && DeploymentMapDragController.Instance != null)
        {
            DeploymentMapDragController.Instance.UpdateFloatingSpotInfo(canvasGroup, DeploymentController.playAniming);
        }
    }

    /// <summary>
    /// Same placement as the spot info (viewport onto a 2048-wide canvas centred on the origin),
    /// but above the team by the distance the spot info keeps below its spot.
    /// </summary>
    private void SetPosition()
    {
        if (deploymentTeamController == null || Camera.main == null)
        {
            return;
        }
        Vector3 screenPoint = Camera.main.WorldToViewportPoint(deploymentTeamController.transform.position);
        Vector2 canvasPoint = new Vector2((screenPoint.x - 0.5f) * 2048f, (screenPoint.y - 0.5f) * MyMonoBehaviour.ScreenHeight);
        transform.localPosition = canvasPoint + new Vector2(0, DeploymentMapDragController.scale * 50 + 50);
    }
}
