/*
 * Shows a ranked player's teams in a popup, with up to four teams of five gun icons each. Instance
 * loads the prefab on first use, parents it under the scene's "Canvas" object and caches it in a
 * static field. Init shows the window and shows each Team object whose key 1 to 4 is present,
 * filling it through CreateIcon. It then shrinks the main panel vertically to fit the number of
 * visible teams. Close is wired to the return button; it destroys every child under the four
 * TeamParent nodes and hides the window. Calling Init again without a Close first adds icons on
 * top of the old ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排行榜玩家队伍信息
/// </summary>
public class RankingListShowTeamDetail : _tBaseUIInstance<RankingListShowTeamDetail>
{
    private static RankingListShowTeamDetail instance;
    /// <summary>
    /// 当前显示队伍数据
    ///     int1是队伍编号
    /// </summary>
    public Dictionary<int, RankingTeamGunInfo[]> currentTeamData;
    /// <summary>
    /// Its vertical offsets are rewritten by Init to match how many teams are visible.
    /// </summary>
    private RectTransform windowstMainTransform
    {
        get
        {
            return uiHolder.GetUIElement<RectTransform>("Windows/Main");
        }
    }
    private GameObject team1Object
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("Windows/Main/TeamPanel/Team1");
        }
    }
    private GameObject team2Object
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("Windows/Main/TeamPanel/Team2");
        }
    }
    private GameObject team3Object
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("Windows/Main/TeamPanel/Team3");
        }
    }
    private GameObject team4Object
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("Windows/Main/TeamPanel/Team4");
        }
    }
    private Button btnReturn
    {
        get
        {
            return uiHolder.GetUIElement<Button>("Windows/Main/Left/btnReturn");
        }
    }

    public static RankingListShowTeamDetail Instance
    {
        get
        {
            // Unity's overloaded == also reports a destroyed object as null, so a destroyed window
            // is created again from the prefab.
            if (instance == null)
            {
                instance = GameObject.Instantiate<GameObject>(ResManager.GetObjectByPath("UGUIPrefabs/RankingList/ShowTeamDetail", ".prefab") as GameObject).GetComponent<RankingListShowTeamDetail>();
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the canvas.
                instance.transform.SetParent(GameObject.Find("Canvas").transform, false);
            }

            return instance;
        }
    }

    protected override void InitUIElements()
    {
        btnReturn.onClick.AddListener(Close);
    }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 初始化显示信息
    /// </summary>
    /// <param name="order_TeamData"></param>
    public void Init(Dictionary<int, RankingTeamGunInfo[]> order_TeamData)
    {
        gameObject.SetActive(true);

        // Stores the dictionary reference itself. Keys other than 1 to 4 are kept here but never
        // displayed.
        currentTeamData = order_TeamData;

        // Counts the visible teams, which drives the window size below.
        int teamNum = 0;
        if (order_TeamData.ContainsKey(1))
        {
            teamNum++;
            team1Object.gameObject.SetActive(true);
            CreateIcon(team1Object.transform.FindChild("TeamParent"), order_TeamData[1]);
        }
        else
        {
            team1Object.gameObject.SetActive(false);
        }
        if (order_TeamData.ContainsKey(2))
        {
            teamNum++;
            team2Object.gameObject.SetActive(true);
            CreateIcon(team2Object.transform.FindChild("TeamParent"), order_TeamData[2]);
        }
        else
        {
            team2Object.gameObject.SetActive(false);
        }
        if (order_TeamData.ContainsKey(3))
        {
            teamNum++;
            team3Object.gameObject.SetActive(true);
            CreateIcon(team3Object.transform.FindChild("TeamParent"), order_TeamData[3]);
        }
        else
        {
            team3Object.gameObject.SetActive(false);
        }
        if (order_TeamData.ContainsKey(4))
        {
            teamNum++;
            team4Object.gameObject.SetActive(true);
            CreateIcon(team4Object.transform.FindChild("TeamParent"), order_TeamData[4]);
        }
        else
        {
            team4Object.gameObject.SetActive(false);
        }

        // Each missing team trims 110 units from the top and bottom. One team gives 330 (3×110),
        // two give 220, three give 110 and four give 0. With zero teams no branch runs, and the
        // offsets keep their previous values.
        if (teamNum == 1)
        {
            windowstMainTransform.offsetMax = new Vector2(windowstMainTransform.offsetMax.x, -330);
            windowstMainTransform.offsetMin = new Vector2(windowstMainTransform.offsetMin.x, 330);
        }
        else if (teamNum == 2)
        {
            windowstMainTransform.offsetMax = new Vector2(windowstMainTransform.offsetMax.x, -220);
            windowstMainTransform.offsetMin = new Vector2(windowstMainTransform.offsetMin.x, 220);
        }
		else if (teamNum == 3)
        {
            windowstMainTransform.offsetMax = new Vector2(windowstMainTransform.offsetMax.x, -110);
            windowstMainTransform.offsetMin = new Vector2(windowstMainTransform.offsetMin.x, 110);
        }
		else if (teamNum == 4)
        {
            windowstMainTransform.offsetMax = new Vector2(windowstMainTransform.offsetMax.x, 0);
            windowstMainTransform.offsetMin = new Vector2(windowstMainTransform.offsetMin.x, 0);
        }
    }

    private void CreateIcon(Transform parent, RankingTeamGunInfo[] data)
    {
        // Always builds exactly five slots. The array must hold at least five elements, and a null
        // entry gets an icon from a builder with no gun set.
        for (int i = 0; i < 5; i++)
        {
            // Each icon is wrapped in a new RectTransform object under the team's parent, and
            // Close later destroys these wrappers.
            RectTransform rectTransform = new GameObject().AddComponent<RectTransform>();
            rectTransform.SetParent(parent, false);

            CommonIconController.CommonIconControllerBuilder builder = new CommonIconController.CommonIconControllerBuilder();
            if (data[i] != null)
            {
                builder.SetGun(data[i].gunInfo).SetGunAugment(data[i].num).SetGunLevel(data[i].level).SetTipOrder(2).SetHideLimit(true);
            }
            CommonIconController controller = builder.Build().GetComponent<CommonIconController>();
            // The icon is 150×150 inside a wrapper scaled to 0.8, so it appears at 120×120 in the
            // parent's space.
            controller.GetComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
            controller.transform.SetParent(rectTransform, false);
            rectTransform.localScale = new Vector2(0.8f, 0.8f);
        }
    }

    public void Close()
    {
        // DestroyImmediate removes the child at once, so childCount drops on every pass. Destroy
        // is deferred to the end of the frame, so childCount would never change and these loops
        // would not end.
        Transform teamParent = team1Object.transform.FindChild("TeamParent");
        while (teamParent.childCount > 0)
        {
            DestroyImmediate(teamParent.GetChild(0).gameObject);
        }

        teamParent = team2Object.transform.FindChild("TeamParent");
        while (teamParent.childCount > 0)
        {
            DestroyImmediate(teamParent.GetChild(0).gameObject);
        }

        teamParent = team3Object.transform.FindChild("TeamParent");
        while (teamParent.childCount > 0)
        {
            DestroyImmediate(teamParent.GetChild(0).gameObject);
        }

        teamParent = team4Object.transform.FindChild("TeamParent");
        while (teamParent.childCount > 0)
        {
            DestroyImmediate(teamParent.GetChild(0).gameObject);
        }


        // Only hides the window, and the cached instance is reused by the next Instance access.
        gameObject.SetActive(false);
    }
}
