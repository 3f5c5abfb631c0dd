/*
 * Runs a pop-up action menu that follows a chosen deployment spot on the map and turns button
 * clicks into selection calls on DeploymentController. Open shows the "DeployMove" buttons at the
 * pointer, and Change shows the "ChangeChoose" buttons at the spot. Update then keeps the menu
 * pinned to the spot each frame, scaled with the map zoom. Each click handler ends in Close, which
 * hides the menu and clears the spot so repositioning stops until the next Open or Change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeploymentMovingOptionController : MonoBehaviour
{
	public TweenFade tweenFade;
	public TweenScale tweenScale;
    public DeploymentSpotController currentSelectedSpot;
    public Transform background;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code reaches the menu through it while this
    /// object exists, even while it is hidden.
    /// </summary>
    public static DeploymentMovingOptionController Instance;

    void Awake()
    {
        Instance = this;
        // The menu starts hidden and appears only through Open or Change.
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        SetPosition();
    }

    void SetPosition()
    {
        // After Close the spot is null, so nothing moves until the menu is opened again.
        if (currentSelectedSpot != null && this.isActiveAndEnabled)
        {
            // Scales the background by the map drag controller's zoom factor so the menu grows and
            // shrinks with the map.
            background.localScale = new Vector3(DeploymentMapDragController.scale, DeploymentMapDragController.scale);
            var screenPos = Camera.main.WorldToViewportPoint(currentSelectedSpot.transform.position);
            // Viewport coordinates run 0 to 1, so subtracting 0.5 centres them and multiplying
            // maps them onto a canvas 2048 units wide; e.g. viewport x 0.75 gives (0.25)*2048 =
            // 512.
            var worldToCanvas = new Vector2((screenPos.x - 0.5f) * 2048f, (screenPos.y - 0.5f) * MyMonoBehaviour.ScreenHeight);
            this.transform.localPosition = worldToCanvas;
        }
    }
    
    internal void Open(DeploymentSpotController currentSelectedSpot)
    {
        this.currentSelectedSpot = currentSelectedSpot;
        this.gameObject.SetActive(true);
        this.transform.Find("DeployMove").gameObject.SetActive(true);
        this.transform.Find("ChangeChoose").gameObject.SetActive(false);

        tweenFade.Play();
        tweenScale.Play();

        // This pointer position holds only until the next Update, when SetPosition moves the menu
        // onto the spot.
        this.transform.localPosition = new Vector3(MyMonoBehaviour.pointerScreenPosition.x, MyMonoBehaviour.pointerScreenPosition.y, 0);
    }
    internal void Change(DeploymentSpotController currentSelectedSpot)
    {
        this.currentSelectedSpot = currentSelectedSpot;
        this.gameObject.SetActive(true);
        this.transform.Find("DeployMove").gameObject.SetActive(false);
        this.transform.Find("ChangeChoose").gameObject.SetActive(true);

        tweenFade.Play();
        tweenScale.Play();

        // Setting the world position and then zeroing the local z keeps the menu on the canvas
        // plane.
        this.transform.position = currentSelectedSpot.transform.position;
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, 0);
    }

    public void OnClickMove()
    {
        // The guide-or-message branch runs only when a team is selected, the spot is connected and
        // CheckTeamCanMove returns false; in that case the selection is cleared and no spot
        // selection is sent.
        if (DeploymentController.Instance.currentSelectedTeam != null && DeploymentController.Instance.CheckSpotConnect(currentSelectedSpot) && !DeploymentController.Instance.CheckTeamCanMove(currentSelectedSpot))
        {
            if (!CommonGuideController.Instance.CheckGuide(GuideType.isOneWayPoint))
            {
                GuideImageGuideController.Open("UGUIPrefabs/Guide/ImageGuide", null);
                GuideImageGuideController.Instance.Init(GuidePattern.OneWayPoint);
            }
            else
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.反向不可移动_85));

            DeploymentController.TriggerSelectTeam(null);

            Close();

            return;
        }
        DeploymentController.TriggerSelectSpot(currentSelectedSpot);
        Close();
    }

    public void OnClickDeploy()
    {
        var m = GameData.listMission.Find(a => { return a.missionInfo.id == GameData.currentSelectedMissionInfo.id; });
        // A limitTeam of 0 means there is no cap on deployed teams.
        if (GameData.currentSelectedMissionInfo.limitTeam != 0)
        {
            // Counts spots that have a spotAction and hold a friendly team; deploying stops once
            // that count reaches the cap.
            if (DeploymentController.Instance.listSpot.FindAll(a => { return a.spotAction != null && a.currentTeam != null && a.currentTeam is DeploymentFriendlyTeamController; }).Count >= GameData.currentSelectedMissionInfo.limitTeam)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.可部署梯队已达上限_51));
                DeploymentController.TriggerSelectTeam(null);
                Close();
                return;
            }
        }
        // The team selection is cleared before the visibility check, so it is cleared even when
        // the deploy is then refused.
        DeploymentController.TriggerSelectTeam(null);
        if (!currentSelectedSpot.Show)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.夜战中非视野单位不可部_52));
            Close();
            return;
        }
        DeploymentController.TriggerSelectSpot(currentSelectedSpot);
        Close();
    }

    public void OnClickExchange()
    {
        // Stored before TriggerSelectSpot so the value is already in place when that call runs.
        DeploymentController.Instance.exchanedSelectedTeam = currentSelectedSpot.currentTeam;
        DeploymentController.TriggerSelectSpot(currentSelectedSpot);
        Close();
    }

    public void OnClickChoose()
    {
        DeploymentController.TriggerSelectTeam(currentSelectedSpot.currentTeam as DeploymentFriendlyTeamController);
        (currentSelectedSpot.currentTeam as DeploymentFriendlyTeamController).SelectFriendlyTeam();
        DeploymentController.TriggerCrossMoveEvent(currentSelectedSpot.gameObject);
        Close();
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        this.currentSelectedSpot = null;
    }

    void OnDestroy()
    {
        Instance = null;
    }

}
