/*
 * Shows the training choice panel for one unit. When skill 1 has info, Init fills in that skill's
 * name, level, cooldown text, current and next-level effects and icon. It then calls
 * ShowCostDetails, which prices the next training from the Ratio tables by skill level and
 * previews the matching coin balance after payment. Button presses arrive as enum names in
 * OnClick, which checks the level cap and the coin balance before hiding the panel and asking
 * ResearchSkillTrainingController to start a normal or quick training for skillType.
 * ShowCostDetails has to run before isCostCoinEnough, because the coin check reads the costCoin
 * and skillLevel fields that Init and ShowCostDetails set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GF.Battle;

/// <summary>
/// Button identities that OnClick parses from strings with Enum.Parse, so each string passed in has
/// to match a member name exactly, including case.
/// </summary>
public enum SkillChooseButtonType
{
    none,
    Cancel,
    BeginTraining,
    BeginQuicklyTraining,
    Skill1,
    Skill2,
}

/// <summary>
/// Panel for one unit's skill training, opened by
/// ResearchSkillTrainingController.DisplaySkillChoosePanel, which hands it the chosen unit.
/// </summary>
public class ResearchSkillChoosePanle : _tBaseUIInstance<ResearchSkillChoosePanle>
{

    //时间
    public Text textTrainingTime;
    /// <summary>
    /// Receives RequestBeginTraining once a normal or quick training has passed the level and coin
    /// checks.
    /// </summary>
    public ResearchSkillTrainingController researchSkillTrainingController;

    public Text textSkill1Name;
    public Text textSkill2Name;

    public Text textSkill1Level;
    public Text textSkill2Level;

    public Text textSkill1Probability;
    public Text textSkill2Probability;

    public Text textSkill1Detail;
    public Text textSkill2Detail;

    public Text textSkill1Description;
    public Text textSkill2Description;

    public Text textCoin1AndCost;
    public Text textCoin2AndCost;
    public Text textCoin3AndCost;
    public Text textCostCoin;

    public Text textTips;

    public Image imageStartResearch;
    public Image imageFinishResearchImmiately;

    public Image pic1;
    public Image pic2;
    public Image background1;
    public Image background2;

    public Image imageCoinType;
    /// <summary>
    /// arrSpriteCoinType is indexed by the coin type from Ratio.arrCoin_type minus one, so type 1
    /// uses entry 0. arrBackgroundSprite needs at least two entries, which
    /// OnClickChangeBackgroundSprite swaps between the two backgrounds.
    /// </summary>
    public Sprite[] arrSpriteCoinType;
    public Sprite[] arrBackgroundSprite;

    // 技能1技能2图片接口
    public Image imageIcon1;
    public Image imageIcon2;

    public Transform iconHolder1;
    public Transform iconHolder2;

    protected override void InitUIElements()
    {

    }

    public ExButton btnCancel
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("左上返回箭头");
        }
    }

    //技能等级
    private int skillLevel;
    private Gun gun;
    /// <summary>
    /// Price of the next training, written by ShowCostDetails and compared against the user's coins
    /// by isCostCoinEnough.
    /// </summary>
    private int costCoin;

    public void Init(Gun gun)
    {
        // Routes the back arrow through OnClick("Cancel") so that closing also restores the button
        // transparency.
        btnCancel.AddOnClickBack(() =>
        {
            OnClick("Cancel");
        }, AudioUI.UI_cancel);

        this.gun = gun;

        Skill skill1 = gun.GetSkill(enumSkill.eSkill1);

        // With no skill 1 info the texts are blanked and the method returns, so no icon is created
        // and ShowCostDetails does not run.
        if (skill1.info == null)
        {
            textSkill1Name.text = string.Empty;
            textSkill1Level.text = string.Empty;
            textSkill1Description.text = string.Empty;
            textSkill1Detail.text = string.Empty;
            textSkill1Probability.text = string.Empty;
            return;
        }
        else
        {
            skillType = 1;

            skillLevel = skill1.level;

            textSkill1Name.text = skill1.info.name;
            textSkill1Level.text = "lv." + skill1.level;
            textSkill1Description.text = skill1.description;
            textSkill1Detail.text = string.Empty;

            textSkill1Probability.text = skill1.cdDesc;
            // Looks up the config for the next level's skill id so that each effect can be shown
            // as current → next.
            BattleSkillCfg beforeSkillCfg = GameData.listBTSkillCfg.GetDataById(SkillUtils.GetNextLvSkillID(skill1.info.id));
            string[] arrSkill = skill1.info.lvupDescription.Split(',');
            string[] arrGun = beforeSkillCfg != null ? beforeSkillCfg.lvupDescription.Split(',') : null;
            // Each comma-separated entry becomes one line. For example, a current entry
            // "Damage:20%" paired with a next entry "Damage:25%" gives "Damage:20%→25%". At level
            // 10 or above, with no next config, or when the next config has fewer entries, only
            // the current entry is shown.
            for (int i = 0; i < arrSkill.Length; i++)
            {
                if (skillLevel >= 10 || arrGun == null || i >= arrGun.Length)
                {
                    textSkill1Detail.text += arrSkill[i] + "\n";
                }
                else
                {
                    // If the next entry has no ':', IndexOf returns -1, so Substring starts at 0
                    // and the whole entry is appended.
                    textSkill1Detail.text += arrSkill[i] + "→" + arrGun[i].Substring(arrGun[i].IndexOf(':') + 1) + "\n";
                }
            }

            GameObject skillIcon = CommonController.InstantiateSkillIcon(skill1.info.code);
            RectTransform rTransform = skillIcon.GetComponent<RectTransform>();
            // Passing false keeps the icon's local layout relative to iconHolder1 instead of
            // preserving its world position. The two size calls then fix it at 100 by 100.
            rTransform.SetParent(iconHolder1, false);
            rTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100);
            rTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
        }
        ShowCostDetails(skillLevel);
    }

    public void ShowCostDetails(int skillLevel)
    {
        textTips.text = string.Empty;

        //显示当前拥有契约的数量
        textCoin1AndCost.text = GameData.userInfo.coin1.ToString();
        textCoin2AndCost.text = GameData.userInfo.coin2.ToString();
        textCoin3AndCost.text = GameData.userInfo.coin3.ToString();

        //显示当前技能开始的花费
		costCoin = Ratio.GetValue (skillLevel, Ratio.arrCoin_num);
        textCostCoin.text = costCoin.ToString();
		// Coin type 1 to 3 maps to sprite index 0 to 2. A type outside that range would index
		// outside the array.
		imageCoinType.sprite = arrSpriteCoinType[Ratio.GetValue(skillLevel, Ratio.arrCoin_type)-1];

        //显示训练时间
		textTrainingTime.text = GameData.FormatLongToTimeStr((int)(Ratio.GetValue(skillLevel, Ratio.arrCostTime) * 60f * 60f), false);

        //当技能达到10级
        if (skillLevel >= 10)
        {
            textTips.text = Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.已到达等级上限_27);

            textTrainingTime.text = "Max";
            textCostCoin.text = "Max";
        }
		else
		{
             // Only the coin used for this level gets a " → remaining" preview. For example, coin2
             // = 30 with a cost of 50 shows "30 → -20", wrapped in red because the balance would
             // go negative.
             switch(Ratio.GetValue(skillLevel, Ratio.arrCoin_type))
		     {
		        case 1 :
                      textCoin1AndCost.text += " → "; 
                      textCoin1AndCost.text += GameData.userInfo.coin1 - costCoin;
			
                      if(GameData.userInfo.coin1 - costCoin<0)
                      {
                          textCoin1AndCost.text = "<color=#FF0000>" + textCoin1AndCost.text + "</color>";
		              }
                      break;
			 case 2 :
                      textCoin2AndCost.text += " → "; 
                      textCoin2AndCost.text += GameData.userInfo.coin2 - costCoin;

                      if (GameData.userInfo.coin2 - costCoin < 0)
                      {
                          textCoin2AndCost.text = "<color=#FF0000>" + textCoin2AndCost.text + "</color>";
                      }
                      break;

             case 3 :            
		              textCoin3AndCost.text += " → ";
                      textCoin3AndCost.text += GameData.userInfo.coin3 - costCoin;

                     if (GameData.userInfo.coin3 - costCoin < 0)
                     {
                        textCoin3AndCost.text = "<color=#FF0000>" + textCoin3AndCost.text + "</color>";
                     }
                     break;
             default:
                     break;
            }
		}

        //如果契约币不够
        if (!isCostCoinEnough())
        {
            //开始训练按钮变灰色
            imageStartResearch.color = new Color(imageStartResearch.color.r, imageStartResearch.color.g, imageStartResearch.color.b, 0.5f);
            // Along with the start button above, the instant-finish button is dimmed to half alpha
            // when coins are short. Only the Cancel branch of OnClick restores full alpha.
            imageFinishResearchImmiately.color = new Color(imageFinishResearchImmiately.color.r, imageFinishResearchImmiately.color.g, imageFinishResearchImmiately.color.b, 0.5f);
        }

    }

    /// <summary>
    /// 训练选择栏的按钮
    /// </summary>
    /// <param name="type"></param>
    public void OnClick(string type)
    {
        // Converts the button's string to the enum. A name that matches no member makes Enum.Parse
        // throw an ArgumentException.
        SkillChooseButtonType sType = (SkillChooseButtonType)Enum.Parse(typeof(SkillChooseButtonType), type);
        switch (sType)
        {
            case SkillChooseButtonType.Cancel:
                // Resets both buttons to full alpha so that a dimmed state from ShowCostDetails
                // does not carry over to the next unit shown.
                imageStartResearch.color = new Color(imageStartResearch.color.r, imageStartResearch.color.g, imageStartResearch.color.b, 1f);
                imageFinishResearchImmiately.color = new Color(imageFinishResearchImmiately.color.r, imageFinishResearchImmiately.color.g, imageFinishResearchImmiately.color.b, 1f);

                gameObject.SetActive(false);
                break;
            case SkillChooseButtonType.BeginTraining:
                // The level cap is checked before coins. A maxed skill shows the cap message even
                // if coins are short.
                if (!isSkillLevelMax())
                {
                    if (isCostCoinEnough())
                    {
                        gameObject.SetActive(false);
                        // The panel is hidden before the request, and the controller uses its own
                        // currentSelectGun and currentSlotId together with skillType.
                        researchSkillTrainingController.RequestBeginTraining(skillType, false);
                    }
                    else
                    {
                        CommonController.MessageBox(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.训练资料不足请前往模拟_20));
                    }
                }
                else
                {
                    CommonController.MessageBox(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.技能等级已达上限_21));
                }
                break;
            case SkillChooseButtonType.BeginQuicklyTraining:
                if (!isSkillLevelMax())
                {
                    if (isCostCoinEnough())
                    {
                        // With at least one quick-training item, the confirm box names the current
                        // count. Otherwise the confirm box also carries a one-click purchase
                        // package. Both confirms end in BeginQuicklyTraining.
                        if (GameData.userInfo.quickSkillTraining >= 1)
                        {
                            CommonController.ConfirmBox(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.快速训练需要消耗个快速_22) + GameData.userInfo.quickSkillTraining + Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.个是否确认支付_23), BeginQuicklyTraining);
                        }
                        else
                        {
                            OneClickBuyPackage package = new OneClickBuyPackage(GoodType.gemToItem, 8, 1, 1, 5);
                            CommonController.ConfirmBox(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.您当前快速训练契约不足_24), BeginQuicklyTraining, package);
                        }
                    }
                    else
                    {
                        CommonController.MessageBox(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.训练资料不足请前往模拟_20));
                    }
                }
                else
                {
                    CommonController.MessageBox(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.技能等级已达上限_21));
                }
                break;
            case SkillChooseButtonType.Skill1:

                // Selecting skill 1 again reloads its level and recomputes the price and coin
                // previews.
                skillType = 1;
                skillLevel = gun.GetSkill(enumSkill.eSkill1).level;
                ShowCostDetails(skillLevel);
                break;
            case SkillChooseButtonType.Skill2:
                break;
            default:
                break;
        }
    }

    private void BeginQuicklyTraining()
    {
        gameObject.SetActive(false);
        // Confirm callback for quick training. It passes true so that the controller finishes the
        // training at once after the server replies.
        researchSkillTrainingController.RequestBeginTraining(skillType, true);
    }

    /// <summary>
    /// Any coin type other than 1, 2 or 3 counts as not enough, which blocks training.
    /// </summary>
    public bool isCostCoinEnough()
    {
		bool isCostCoinEnough;
		switch(Ratio.GetValue(skillLevel, Ratio.arrCoin_type))
		{
			case 1:
				isCostCoinEnough = GameData.userInfo.coin1 >= costCoin;
				break;
			case 2:
				isCostCoinEnough = GameData.userInfo.coin2 >= costCoin;
				break;
			case 3:
				isCostCoinEnough = GameData.userInfo.coin3 >= costCoin;
				break;
			default:
				isCostCoinEnough = false;
				break;
		}
		return isCostCoinEnough;
    }

    private bool isSkillLevelMax()
    {
        // Counts as maxed only when the selected skill's level is exactly 10. Any skillType other
        // than 1 or 2 returns false.
        if ((skillType == 1 && gun.GetSkill(enumSkill.eSkill1).level == 10) ||
            (skillType == 2 && gun.GetSkill(enumSkill.eSkill2).level == 10))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Init and the Skill1 button set this to 1. It is sent to the controller as the skill number
    /// to train.
    /// </summary>
    public int skillType;//要训练的技能号：1 or 2 or 3（界面中无技能3）

    public void OnClickChangeBackgroundSprite(int id)
    {
        // Id 0 gives background1 the first sprite and background2 the second. Any other id swaps
        // them.
        if (id == 0)
        {
            background1.sprite = arrBackgroundSprite[0];
            background2.sprite = arrBackgroundSprite[1];
        }
        else
        {
            background2.sprite = arrBackgroundSprite[0];
            background1.sprite = arrBackgroundSprite[1];
        }
    }
}
