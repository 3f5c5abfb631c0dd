using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The special operations screen: the event's campaigns as tabs, the chosen campaign's map with a
/// marker per mission (SpecialOPSMapBackground, SpecialOPSMissionItem), the mission detail panel
/// and the time left of the event. The event's campaigns and its time window come with the
/// player's data (GameData reads mission_event_info); the look of each campaign comes from
/// OPSConfig.
/// </summary>
public class SpecialOPSController : _tBaseUIInstance<SpecialOPSController>
{
    /// <summary>
    /// Campaign numbers of the running event, in their order.
    /// </summary>
    public static List<int> ContainCampaigns = new List<int>();

    /// <summary>
    /// Time window of the event, server timestamps.
    /// </summary>
    public static int startTime;
    public static int endTime;

    /// <summary>
    /// The campaign on show; kept when the screen is left and entered again.
    /// </summary>
    public static int currentCampaign;

    /// <summary>
    /// Map materials for the campaigns' weather (OPSConfig MainConfig.weather).
    /// </summary>
    public Material NightMaterial;
    public Material RainMaterial;
    public Material SnowMaterial;

    /// <summary>
    /// Mission markers of the campaign on show.
    /// </summary>
    public List<SpecialOPSMissionItem> missionUse = new List<SpecialOPSMissionItem>();

    private List<ExButton> listCampaignButton = new List<ExButton>();

    ExButton btnReturn { get { return uiHolder.GetUIElement<ExButton>("Left/Return"); } }
    Text textTime { get { return uiHolder.GetUIElement<Text>("Left/Time/Text"); } }
    Transform holderCampaign { get { return uiHolder.GetUIElement<Transform>("Left/Campaigns"); } }
    MissionSelectionMissionDetailController missionDetail { get { return uiHolder.GetUIElement<MissionSelectionMissionDetailController>("MissionDetail"); } }

    SpecialOPSMapBackground mapBackground
    {
        get
        {
            if (SpecialOPSMapBackground.Instance != null)
            {
                return SpecialOPSMapBackground.Instance;
            }
            return uiHolder.GetUIElement<SpecialOPSMapBackground>("MapBackground");
        }
    }

    /// <summary>
    /// The event is open from its start time to its end time, when it has campaigns and the
    /// screen's configuration loads.
    /// </summary>
    public static bool OPSOpen()
    {
        if (ContainCampaigns.Count == 0)
        {
            return false;
        }
        int now = GameData.GetCurrentTimeStamp();
        if (now < startTime || now > endTime)
        {
            return false;
        }
        return OPSConfig.Instance != null;
    }

    protected override void InitUIElements()
    {
        btnReturn.AddOnClickBack(OnClickReturn, AudioUI.UI_cancel);
    }

    private void Start()
    {
        // A running mission of the event opens its campaign; otherwise the campaign seen last,
        // or the first one.
        if (GameData.missionAction != null && ContainCampaigns.Contains(GameData.missionAction.missionInfo.campaign))
        {
            currentCampaign = GameData.missionAction.missionInfo.campaign;
        }
        else if (!ContainCampaigns.Contains(currentCampaign) && ContainCampaigns.Count > 0)
        {
            currentCampaign = ContainCampaigns[0];
        }
        InitCampaignButtons();
        CloseDetaiPanel();
        InitSubItem();
        UpdateTime();
        InvokeRepeating("UpdateTime", 1f, 1f);
    }

    private void OnClickReturn()
    {
        CommonController.GotoScene("MissionSelection");
    }

    /// <summary>
    /// One tab per campaign of the event, with its picture from the configuration. A campaign
    /// opens when the configuration marks it active or the player has a mission in it.
    /// </summary>
    private void InitCampaignButtons()
    {
        foreach (ExButton button in listCampaignButton)
        {
            Destroy(button.gameObject);
        }
        listCampaignButton.Clear();

        foreach (int campaign in ContainCampaigns)
        {
            ExButton button = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/SpecialOPS/CampaignButton", ".prefab") as GameObject).GetComponent<ExButton>();
            button.transform.SetParent(holderCampaign, false);
            button.gameObject.name = "Campaign" + campaign;
            bool configured = OPSConfig.Instance.campaion_TitleConfig.ContainsKey(campaign);
            if (configured)
            {
                Texture2D texture = ResManager.GetObjectByPath("Pics/Icons/OPS/" + OPSConfig.Instance.campaion_TitleConfig[campaign].prefaburl, ".png") as Texture2D;
                if (texture != null)
                {
                    button.image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(texture.width / 2, texture.height / 2));
                }
            }
            int campaignId = campaign;
            button.interactable = (configured && OPSConfig.Instance.campaion_TitleConfig[campaign].active)
                || GameData.listMission.Exists(m => m.missionInfo.campaign == campaignId);
            button.AddOnClick(OnClickCampaign, campaignId, AudioUI.UI_selete);
            listCampaignButton.Add(button);
        }
    }

    public void OnClickCampaign(int campaign)
    {
        if (campaign == currentCampaign)
        {
            return;
        }
        currentCampaign = campaign;
        CloseDetaiPanel();
        InitSubItem();
    }

    /// <summary>
    /// Rebuilds the markers of the campaign on show from the player's current missions (also
    /// after a mission of it was abandoned), then lets the map place itself on them. A mission
    /// without a place in the configuration gets no marker.
    /// </summary>
    public void InitSubItem()
    {
        foreach (SpecialOPSMissionItem item in missionUse)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        missionUse.Clear();

        SpecialOPSMapBackground map = mapBackground;
        foreach (MissionInfo missionInfo in GameData.listMissionInfo.FindAll(mi => mi.campaign == currentCampaign))
        {
            if (!OPSConfig.Instance.camsub_DetailConfig.ContainsKey(missionInfo.campaign + "_" + missionInfo.sub))
            {
                NDebug.LogError("活动配置表缺少关卡" + missionInfo.campaign + "_" + missionInfo.sub);
                continue;
            }
            SpecialOPSMissionItem item = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/SpecialOPS/MissionItem", ".prefab") as GameObject).GetComponent<SpecialOPSMissionItem>();
            item.transform.SetParent(map.transform, false);
            item.Init(missionInfo);
            missionUse.Add(item);
        }

        if (missionUse.Count > 0 && OPSConfig.Instance.campaion_mainConfig.ContainsKey(currentCampaign))
        {
            map.Init();
        }
    }

    /// <summary>
    /// Shows a mission's detail with its drops and the start, resume or evacuate buttons.
    /// </summary>
    public void OpenDetailPanel(Mission mission)
    {
        missionDetail.InitData(mission, mission.missionInfo.specialType);
    }

    public void CloseDetaiPanel()
    {
        missionDetail.gameObject.SetActive(false);
    }

    private void UpdateTime()
    {
        textTime.text = GameData.GetRestTime(endTime);
    }
}
