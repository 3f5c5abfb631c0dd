/*
 * Shows the defense-trial result panel: player info, a top-five damage ranking and rewards. Start
 * reads the trial state before asking it to update the top score, sorts damage per gun, and passes
 * ids and percentages to the DPS rows. It also loads the top dealer's large portrait. SetReward
 * fills up to eight reward slots. Clicks only leave for mission selection after a 1.5 s delay.
 */
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BattleUIDefenseTrialResultController : _tBaseUIInstanceDynamic<BattleUIDefenseTrialResultController>
{
    
	private bool canSkip;

    public static void Open()
    {
        BattleUIDefenseTrialResultController.Open("UGUIPrefabs/Battle/DefenseTrialResult");
    }

    private Button btnSkip { get { return uiHolder.GetUIElement<Button>("Skip"); } }
    private Transform picHolder { get { return uiHolder.GetUIElement<Transform>("Pic"); } }
    private BattleUIDPSResultController dpsController { get { return uiHolder.GetUIElement<BattleUIDPSResultController>("Left/Labels"); } }
    private Text textUserLevel { get { return uiHolder.GetUIElement<Text>("Right/Information/TextLevel"); } }
    private Text textUserName { get { return uiHolder.GetUIElement<Text>("Right/Information/TextName"); } }
    private Text textTopScore { get { return uiHolder.GetUIElement<Text>("Right/Information/TextTopScore"); } }
    private Text textCheckPoint { get { return uiHolder.GetUIElement<Text>("Right/Information/TextCheckPoint"); } }
    private Text textCurrentWave { get { return uiHolder.GetUIElement<Text>("Right/Information/TextCurrentWave"); } }
    private GameObject GetRewardItem(int index) { return uiHolder.GetUIElement<GameObject>(string.Format("Left/Rewards/Item{0}", index)); }
    private Text GetRewardItemNumText(int index) { return uiHolder.GetUIElement<Text>(string.Format("Left/Rewards/Item{0}/count",index)); }
    
    protected override void InitUIElements()
    {
        InitExTextElement();
        // Re-parents the panel under the scene's Canvas without keeping its world position.
        base.transform.SetParent(GameObject.Find("Canvas").transform, false);
        btnSkip.onClick.AddListener(OnClick);
    }
	
	void Start () 
    {
        CommonController.Invoke(SetCanSkip, 1.5f, this);
        CommonAudioController.PlayBGM(AudioBGM.BGM_Win);
        // Read before EndTrialUpdateTopScore, so the panel shows the best score as it stood before
        // this run.
        int topScore = GameData.defenseTrialAction.topTrialId;
        // Both displayed numbers are the stored trial ids minus one.
        int currentWave = GameData.defenseTrialAction.currentTrialId - 1;
        GameData.defenseTrialAction.EndTrialUpdateTopScore();
        int currentCheckPoint = GameData.defenseTrialAction.startTrialId - 1;

        // 玩家信息初始化
        textUserName.text = GameData.userInfo.name;
        textUserLevel.text = "LV." + GameData.userInfo.level.ToString();
        textTopScore.text = topScore.ToString();
        textCheckPoint.text = currentCheckPoint.ToString();
        textCurrentWave.text = currentWave.ToString();

        // dps 结算信息
        int totalHurt = 0;

        List<KeyValuePair<long, int>> listKeyValue = new List<KeyValuePair<long,int>>();
        foreach (KeyValuePair<long, int> kvp in GameData.defenseTrialAction.dictDPS)
        {
            listKeyValue.Add(kvp);
            totalHurt += kvp.Value;
        }

        // Sorts by damage, highest first.
        listKeyValue.Sort((lhs, rhs) => { return rhs.Value - lhs.Value; });

        long[] gunIds = new long[5];
        float[] dpsPercentages = new float[5];

        for(int i=0; i < 5; i++)
        {
            if(i >= listKeyValue.Count)
            {
                gunIds[i] = 0;
                dpsPercentages[i] = 0.0f;
            }
            else
            {
                gunIds[i] = listKeyValue[i].Key;
                if (totalHurt != 0)
                {
                    // Percentages use the total of every entry, not just the top five, so the five
                    // shown can add up to less than 100. For example, 300 and 100 out of 400 give
                    // 75 and 25.
                    dpsPercentages[i] = 100.0f * listKeyValue[i].Value / totalHurt;
                }
                else
                {
                    dpsPercentages[i] = 0;
                }
            }
        }
        dpsController.Init(gunIds, dpsPercentages);

        // 大立绘
        if (gunIds[0] != 0)
        {
            Gun gun = GameData.listGun.Find((g) => { return g.id == gunIds[0]; });
            CommonController.LoadBigPic(gun, picHolder, gun.currentSkinId);
        }
    }

    /// <summary>
    /// Handles up to eight rewards, and slots past the list's count are hidden.
    /// </summary>
    public void SetReward(List<Package> listReward)
    {
        for (int i = 0; i < 8; ++i)
        {
            if (i >= listReward.Count)
            {
                GetRewardItem(i).SetActive(false);
            }
            else
            {
                GetRewardItem(i).SetActive(true);
                Package reward = listReward[i];

                Transform rewardIcon = reward.GetIconBuilder(false, 0).SetCloseTip(true).SetHideBG(true).Build().transform;
                rewardIcon.SetParent(GetRewardItem(i).transform, false);
                // Placed first so the count text stays drawn above the icon.
                rewardIcon.SetAsFirstSibling();

				if (i == 0) {
					// The first slot shows the sum of the four resources, for example 100 mp and
					// 50 ammo give "x150". Without resources it shows the first item's amount, or
					// nothing.
					int totalResCount = reward.mp + reward.ammo + reward.mre + reward.part;
					if (totalResCount > 0) {
						GetRewardItemNumText (i).text = "x" + totalResCount;
					} else if (reward.listItemPackage.Count > 0) {
						GetRewardItemNumText (i).text = "x" + reward.listItemPackage[0].amount;
					}
					else {
						GetRewardItemNumText (i).text = string.Empty;
					}
				}
				else {
					// Every later slot shows "x1" whatever it holds.
					GetRewardItemNumText (i).text = "x1";
				}
            }
        }
    }

    private void SetCanSkip()
    {
        canSkip = true;
    }

    private void OnClick()
    {
        // Clicks within 1.5 s of Start are ignored, since canSkip is set only by the delayed
        // SetCanSkip.
        if (canSkip)
        {
            CommonAudioController.PlayUI(AudioUI.UI_battle);
            CommonController.GotoScene("MissionSelection", DependenceType.MissionTransform, 4);
        }
    }
}
