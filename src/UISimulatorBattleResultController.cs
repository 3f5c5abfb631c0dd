/*
 * Fills the simulator battle result screen: the S/A/B rank and completion percentage from the
 * enemies left, the capped battle time, and a damage ranking with the top gun's art and up to five
 * bars. Init must be called with server JSON holding coin_type and coin_num. It adds that coin
 * reward to the local user data, spends the mission's bp and updates mission progress. An S rank
 * also unlocks the next mission. A click returns to mission selection, but only once SetCanSkip
 * has run 1.5 s after Init.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GF.Battle;
using LitJson;

public class UISimulatorBattleResultController : _tBaseUIInstanceDynamic<UISimulatorBattleResultController>
{


    public Text textLevel;
    public Text textName;
    public Text textFinished; //  48%/100%
    public Text textTimeCost;
    public Image imageRank;
    public TweenScale imageRankanime;
    public BattleUIDPSResultController dpsResultController;

    /// <summary>
    /// Index 0 is shown for S, 1 for A and 2 for B.
    /// </summary>
    public Sprite[] imageRankSprite;

    /// <summary>
    /// Indexed by coin type minus one, so coin types 1 to 3 map to entries 0 to 2.
    /// </summary>
    public GameObject[] rewards;
    private BattleController battleController;

    public Transform picHolder;

    public TweenPosition tweenPicPos;
    public TweenFade tweenPicFade;
    private bool canSkip = false;



    protected override void InitUIElements()
    {
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Drops the sprite references when the UI is destroyed.
        for (int i = 0; i < imageRankSprite.Length; i++)
        {
            imageRankSprite[i] = null;
        }
    }

    public void OnClick()
    {
        if (canSkip)
        {
            CommonAudioController.PlayUI(AudioUI.UI_battle);
            CommonController.GotoScene("MissionSelection", 2, 3);
        }
    }

    private void SetCanSkip()
    {
        canSkip = true;
    }

    public void Init(JsonData jsonData)
    {
        battleController = BattleController.Instance;

        CommonController.Invoke(SetCanSkip, 1.5f, this);

        textName.text = GameData.userInfo.name;
        textLevel.text = "LV." + GameData.userInfo.level;

        // S is given only when no enemy characters remain. Otherwise the rank is A or B, so the
        // initial D is always overwritten.
        bool allDestoryed = BattleController.Instance.enemyTeamHolder.listCharacter.Count == 0;
        Rank currentRank = Rank.D;

        if (allDestoryed)
        {
            currentRank = Rank.S;
            imageRank.sprite = imageRankSprite[0];
            textFinished.text = "100%";
        }
        else
        {

            //*** 用怪物成長率計算regular enemy只剩下的血量 補滿到本關會出現這個角色的等級

            int regularEnemyLife = 0;//回合怪物總血量


            // Builds a reference life total from every entry in the spot's enemy team, and the
            // life left on the field is compared against it.
            foreach (EnemyInTeamInfo i in GameData.dictTeamIdEnemyTeamInfo[BattleController.Instance.currentSpotAction.enemyTeamId])
            {
                EnemyCharacterTypeInfo eInfo = GameData.listEnemyCharacterTypeInfo.GetDataById(i.enemyTypeId);

                //怪物數量x怪物最大血慮(升級數值 階級數值 難易度 回合修正)
                double total = ((double)eInfo.maxLife / eInfo.number) * GameData.dictionaryEnemyStandardAttribute[i.level + i.enemyTeamInfo.BelongLevelCorrect(Belong.neutral) + i.enemyTeamInfo.TurnLevelCorrect].maxLife;
                //總血量/這隻怪的最大血量在乘 數量(未知原因)
                regularEnemyLife += Mathf.RoundToInt((float)(total / GameData.dictionaryEnemyStandardAttribute[eInfo.level].maxLife * i.number));

            }

            //regular enemy只剩下的血量
            int currentLife = 0;


            foreach (BattleCharacterController c in BattleController.Instance.enemyTeamHolder.listCharacter)
            {
                currentLife += c.gun.life;
            }


            // Remaining life at or below the reference gives A, and anything above it gives B.
            if (currentLife <= regularEnemyLife)
            {
                imageRank.sprite = imageRankSprite[1];
                currentRank = Rank.A;
            }
            else
            {
                imageRank.sprite = imageRankSprite[2];
                currentRank = Rank.B;
            }
            // With a reference of 1000 and 250 life left, this shows 75%. It goes negative when
            // the life left exceeds the reference.
            textFinished.text = System.Math.Round((double)((float)(regularEnemyLife - currentLife) / regularEnemyLife * 100f), 2) + "%";

        }

        //---------------------
        float timeCost = BattleController.Instance.tempCurBattleTime;
        // Times of 30 s or more all show as 30.00.
        if (timeCost >= 30)
        {
            textTimeCost.text = "30.00";
        }
        else
        {
            textTimeCost.text = System.Math.Round((double)timeCost, 2) + "";
        }


        //傷害排模組

        //重新比對所有武器ＤＰＳ高低

        float totalDamageValue = 0;//圓餅圖比例計算母體


        List<Gun> listGun = new List<Gun>();

        // Sorts the damage totals from high to low.
        List<int> damageValue = new List<int>(battleController.statistics.dictionaryDamage.Values);
        damageValue.Sort((left, right) =>
        {
            if (left > right)
                return -1;

            if (left == right)
                return 0;

            return 1;
        });

        // For each sorted value, takes the first dictionary entry with that value whose gun is not
        // listed yet, so tied totals map to different guns. Only matched values add to the total
        // used for the bar percentages.
        for (int i = 0, count = damageValue.Count; i < count; i++)
        {
            foreach (KeyValuePair<long, int> dict in battleController.statistics.dictionaryDamage)
            {
                if (dict.Value == damageValue[i] && !listGun.Exists((Gun g) => { return g != null && g.id == dict.Key; }))
                {
                    Gun tempGun = GameData.listGun.Find((Gun g) => { return g.id == dict.Key; });
                    listGun.Add(tempGun);
                    totalDamageValue += damageValue[i];
                    break;
                }
            }
        }

        //第一個武器圖資
        if (listGun.Count > 0)
        {
            var currentShowDamageGunInfo = listGun[0];
            // Shows the art of the top damage dealer; skipped when there are no damage entries.
            var pic = CommonController.LoadBigPic(currentShowDamageGunInfo, picHolder, currentShowDamageGunInfo.currentSkinId);
            pic.SwitchDamaged(false);
            tweenPicPos.Play();
            tweenPicFade.Play();
        }

        // Five bar slots. Slots beyond the ranked guns stay id 0 and value 0.
        long[] id = new long[5];
        float[] value = new float[5];
        //bar值
        for (int i = 0; i < 5; i++)
        {
            if (i < listGun.Count)
            {
                id[i] = listGun[i].id;
                // Damages of 300 and 100 give bars of 75 and 25.
                value[i] = 100f * damageValue[i] / totalDamageValue;
            }

        }

        dpsResultController.Init(id, value);

        //======拿獎勵

        int type = jsonData["coin_type"].Int;
        int num = jsonData["coin_num"].Int;

        // coin_type must be 1 to 3 to index rewards. The matching coin label gets its text and is
        // shown.
        rewards[type - 1].GetComponent<Text>().text = num.ToString();
        rewards[type - 1].SetActive(true);

        switch (type)
        {
            case 1:
                rewards[type - 1].transform.GetChild(0).GetComponent<Text>().text = Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.初级资料_86) + "x";
                GameData.userInfo.coin1 += num;
                break;
            case 2:
                rewards[type - 1].transform.GetChild(0).GetComponent<Text>().text = Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.中级资料_87) + "x";
                GameData.userInfo.coin2 += num;
                break;
            case 3:
                rewards[type - 1].transform.GetChild(0).GetComponent<Text>().text = Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.高级资料_88) + "x";
                GameData.userInfo.coin3 += num;
                break;
        }

        NDebug.Log("模拟作战/资料采样:客户端累计战果", string.Empty);
        // The mission's bp cost is deducted locally whatever the rank.
        GameData.userInfo.bp -= GameData.currentSelectedMissionInfo.costbp;

        if (allDestoryed)
        {
            // Win count and best rank change only on a full clear, and bestRank is then set to S.
            GameData.listMission.Find((Mission i) => { return i.missionInfo.id == GameData.currentSelectedMissionInfo.id; }).winCount++;
            GameData.listMission.Find((Mission i) => { return i.missionInfo.id == GameData.currentSelectedMissionInfo.id; }).bestRank = currentRank;
        }
        // The play counter and medal1 are updated on every result, win or not.
        GameData.listMission.Find((Mission i) => { return i.missionInfo.id == GameData.currentSelectedMissionInfo.id; }).counter++;
        GameData.listMission.Find((Mission i) => { return i.missionInfo.id == GameData.currentSelectedMissionInfo.id; }).medal1 = true;


        //初始化下一關

        if (allDestoryed)
        {
            // Unlocks the mission with the next sub number and the same duplicateType, adding it
            // only if it is not already in the list.
            MissionInfo nextMissionInfo = GameData.listMissionInfo.Find((MissionInfo mi) => { return mi.sub == GameData.currentSelectedMissionInfo.sub + 1 && mi.duplicateType == GameData.currentSelectedMissionInfo.duplicateType; });

            if (nextMissionInfo != null && !GameData.listMission.Exists((Mission m) => { return m.missionInfo.id == nextMissionInfo.id; }))
            {
                Mission mission = new Mission();
                mission.missionInfo = nextMissionInfo;
                GameData.listMission.Add(mission);
            }
        }
    }






    public void ShowLabel()
    {
    }

    /// <summary>
    /// Reveals the rank image and plays its scale tween.
    /// </summary>
    public void ShowRank()
    {
        imageRank.gameObject.SetActive(true);
        imageRankanime.Play();
    }
}
