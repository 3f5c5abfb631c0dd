/*
 * Fills the battle result screen from the server's JSON reply and applies the results to local
 * game data. Init picks the MVP from damage statistics and treats the presence of user_exp as a
 * win. It then shows experience, leader and MVP marks for each team slot, stores a new gun or
 * equipment, applies life, favor and mission statistics, and picks the rank sprite. Each OnClick
 * shows one pending reward, the new gun before the equipment, and clears it, so the click after
 * the last reward moves to the Deployment scene. ShowLabel and ShowRank start the label and rank
 * tweens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using GF.Battle;

public class BattleResultController : _tBaseUIInstanceDynamic<BattleResultController>
{
	public List<BattleResultLabelController> listLabelController;
	public Image pic;
	public Text textLevel;
	public Text textName;
	public Text textTeam;
	public Text textExp;
	public Text textEnemyDie;
	public Text textFriendlyDie;
	public Image imageRank;
	public TweenScale imageRankanime;
	public Sprite[] imageRankSprite;
	private BattleController battleController;
	public Transform picHolder;
	public TweenPosition tweenPicPos;
	public TweenFade tweenPicFade;
	public Gun newGun;
	public Equip newEquip;
	public GameObject objwin;
	public GameObject objlose;

	protected override void InitUIElements()
	{
	}

	public void OnClick()
	{
		CommonAudioController.PlayUI(AudioUI.UI_battle);
		if(newGun != null)
		{
			CommonGetNewGunController ctrl = (Instantiate(Resources.Load("GetNewGun")) as GameObject).GetComponent<CommonGetNewGunController>();
			ctrl.transform.SetParent(CommonController.MainCanvas.transform,false);
			ctrl.InitGunInfo(newGun);
			// Clearing the field lets the next click move on to the equipment or to the scene
			// change.
			newGun = null;
		}
		else if(newEquip != null)
		{
			//装备获取动画
			GetEquipItem.Instance.PlayGetEquipAnim(newEquip);
			newEquip=null;
		}
		else
		{
			CommonController.GotoScene ("Deployment");
		}
	}

	public void Init(JsonData jsonData)
	{
		battleController = BattleController.Instance;
		// battle_rank arrives as a string and is parsed to an int.
		int rank = Convert.ToInt32((string)jsonData["battle_rank"]);
		int getExpTotal = 0;

		#region 计算MVP肯击沉数最多的人物
		long maxId = 0;
		int damageTotal = 0;
		foreach(KeyValuePair<long,int> pair in battleController.statistics.dictionaryDamage)
		{
			// Using >= lets a later entry win a tie and lets any entry beat the starting total of
			// 0. So any damage record sets maxId, while an empty dictionary leaves it at 0.
			if(pair.Value>=damageTotal)
			{
				maxId = pair.Key;
				damageTotal = pair.Value;
			}
		}
		GF.Battle.Gun mvpGun = GameData.listGun.Find(delegate(GF.Battle.Gun g){return g.id == maxId;});

		#endregion

		bool isHaveExp = true;
		// The friendly team id is cast to the ChineseNumber enum so that its name fills the team
		// label.
		ChineseNumber c = (ChineseNumber)battleController.currentSpotAction.friendlyTeamId;
		textTeam.text = Data.GetLang (1003) + c.ToString () + Data.GetLang (1004);
		// Whether user_exp is present decides between the win branch and the loss branch below.
		if(jsonData.Contains("user_exp"))
		{
			getExpTotal = Convert.ToInt32((string)jsonData["user_exp"]);
		}
		else
		{
			isHaveExp = false;
		}

		// The score is kept only when the selected mission is endless mode.
		if (jsonData.Contains ("type5_score")&& GameData.currentSelectedMissionInfo.missionWinType == MissionWinType.endlessmode) {
			GameData.missionAction.endlessScore=jsonData["type5_score"].Int;
		}

		if(isHaveExp)
		{
			GameData.userInfo.Exp += getExpTotal;
			if(jsonData.Contains("gun_exp"))
			{
				JsonData json = jsonData["gun_exp"];
				// Labels are matched to slots in list order: the first label shows the friendly
				// gun at location 1, the next one location 2, and so on.
				int position = 1;
				foreach(BattleResultLabelController labelController in listLabelController)
				{
					labelController.gun = GameData.listGun.Find(delegate(GF.Battle.Gun g)
					                                            {
						return g.teamId == battleController.currentSpotAction.friendlyTeamId && g.location == position;
					});
					if(labelController.gun!=null)
					{
						for(int i=0;i<json.Count;i++)
						{
							// Ids in gun_exp are strings and are converted before being compared
							// with the gun id.
							if(labelController.gun.id == Convert.ToInt64((string)json[i]["gun_with_user_id"]))
							{
								labelController.getExp = Convert.ToInt32((string)json[i]["exp"]);
								labelController.gun.experience += labelController.getExp;
								if(labelController.gun.location==1)
								{
									labelController.objLeader.SetActive(true);
								}
								if(labelController.gun.id==maxId)
								{
									labelController.objMVP.SetActive(true);
								}
								break;
							}
						}
					}
					// Runs for every label, including slots that have no gun.
					labelController.UpdateInfo();
					position++;
				}
			}
			else
			{
				int position = 1;
				foreach(BattleResultLabelController labelController in listLabelController)
				{
					labelController.gun = GameData.listGun.Find(delegate(GF.Battle.Gun g)
					                                            {
						return g.teamId == battleController.currentSpotAction.friendlyTeamId && g.location == position;
					});
					labelController.UpdateInfo();
					position++;
				}
			}
			
			newGun = GameData.AnalysisGetGunResult(jsonData);

			if(jsonData.Contains("battle_get_equip"))
			{
				JsonData equipJson = jsonData["battle_get_equip"];
				newEquip = new Equip(equipJson);
				GameData.listEquip.Add(newEquip);
			}
			if(jsonData.Contains("battle_get_item"))
			{
				DeploymentController.GetItemMessage = jsonData["battle_get_item"].String;
			}
		
			// After a win the spot no longer holds an enemy team.
			battleController.currentSpotAction.enemyTeamId = 0;
			NDebug.Log("获胜队伍" + battleController.currentSpotAction.friendlyTeamId,"");
			// The lookup returns null if the top-damage id is not among the player's units; then no
			// voice plays.
			if(mvpGun != null)
				CommonAudioController.PlayCharacterVoice(mvpGun.info.code, VoiceType._WIN_, true);
			objwin.SetActive(true);
			objlose.SetActive(false);
		}
		else
		{
			int position = 1;
			foreach(BattleResultLabelController labelController in listLabelController)
			{
				labelController.gun = GameData.listGun.Find(delegate(GF.Battle.Gun g)
				                                            {
					return g.teamId == battleController.currentSpotAction.friendlyTeamId && g.location == position;
				});
				labelController.UpdateInfo();
				position++;
			}
			//战斗失败 队伍退散

			int tmpTeamId = battleController.currentSpotAction.friendlyTeamId;
			// The team id is saved first so that its guns can still be found after the spot's
			// friendly team is cleared.
			battleController.currentSpotAction.friendlyTeamId = 0;

			// Outside simulation missions, the defeated team's mre and ammo drop to 0 and each
			// gun's status is refreshed.
			if( GameData.currentSelectedMissionInfo.missionType != MissionType.simulation ) {
				foreach(GF.Battle.Gun gun in GameData.listGun.FindAll(delegate(Gun t) {
					return t.teamId == tmpTeamId;
				}))
				{
					gun.mre=0;
					gun.ammo=0;
					gun.UpdateStatus();
				}
			}
			objwin.SetActive(false);
			objlose.SetActive(true);
		}


		#region 处理战后损失
		if(GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
			// Outside simulation missions, every entry of gun_life sets the matching gun's life to
			// the server value.
			JsonData lifeTmp=jsonData["gun_life"];
			for(int i=0;i<lifeTmp.Count;++i) {
				long gunId=lifeTmp[i]["gun_with_user_id"].Int;
				int hp=lifeTmp[i]["life"].Int;
				GameData.listGun.Find(t=>t.id==gunId).life=hp;
			}
		}
		#endregion

		textName.text = GameData.userInfo.name;
		textExp.text = "+" + getExpTotal.ToString() + Data.GetLang (1002);
		textLevel.text = "LV." + GameData.userInfo.level.ToString();
		textEnemyDie.text = battleController.statistics.enemyDieNumber.ToString();
		textFriendlyDie.text = battleController.statistics.friendlyDieNumber.ToString();
		// Ranks 5 to 2 map to sprites 0 to 3, and any other value maps to sprite 4. For example,
		// rank 3 uses imageRankSprite[2].
		if(rank == 5)
		{
			imageRank.sprite = imageRankSprite[0];
		}
		else if(rank == 4)
		{
			imageRank.sprite = imageRankSprite[1];
		}
		else if(rank == 3)
		{
			imageRank.sprite = imageRankSprite[2];
		}
		else if(rank == 2)
		{
			imageRank.sprite = imageRankSprite[3];
		}
		else
		{
			imageRank.sprite = imageRankSprite[4];
		}

		if(mvpGun != null)
		{
			// The big picture uses the MVP's current skin and switches to the damaged form when
			// the gun is damaged.
			CommonPicController tpc = CommonController.LoadBigPic(mvpGun, picHolder, mvpGun.currentSkinId);
			tpc.SwitchDamaged(mvpGun.isDamaged);
		}

		tweenPicPos.Play();
		tweenPicFade.Play();

		#region 好感度
		if(jsonData.Contains("favor_change"))
		{
			JsonData favor_change = jsonData["favor_change"];
			if(favor_change.Count>0)
			{
				// Keys are gun ids as strings, and a favor change is added only to a gun shown on
				// a label.
				foreach(string key in favor_change.Keys)
				{
					BattleResultLabelController label = listLabelController.Find (l=>l.gun!=null&&l.gun.id==Convert.ToInt64(key));
					if(label!=null)
					{
						label.favorChange = favor_change[key].Int;
						label.gun.favor += label.favorChange;
						NDebug.Log (label.favorChange);
					}
				}
			}
		}
		#endregion

		#region 统计
		// If the call with true succeeds, the mission is reported complete. Otherwise a second
		// call with false decides whether a failure is reported.
		if(GameData.AnalysisMissionResult (jsonData,true))
		{
			NDebug.LogError("完成战役"+jsonData.ToJson());
			StatisticsController.Instance.MissionComplete(GameData.currentSelectedMissionInfo.MissionIdName);
		}
		else
		{
			if(GameData.AnalysisMissionResult (jsonData,false))
				StatisticsController.Instance.MissionFailed(GameData.currentSelectedMissionInfo.MissionIdName,Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.小队被歼灭_33));
		}
		#endregion
	}
	
	#region 显示label，rank时间比较
	public void ShowLabel()
	{
		foreach(BattleResultLabelController lc in listLabelController)
		{
			// Each label's fade and slide tweens start together.
			lc.tweenfade.Play();
			lc.tweenPostin.Play();
		}
	}
	
	public void ShowRank()
	{
		imageRank.gameObject.SetActive(true);
		imageRankanime.Play();
	}
	#endregion
}
