/*
 * Draws one team tab in defense-trial team selection. InitData rebuilds five slot icons from the
 * guns in GameData.listGun that belong to the team, keyed by their location 1–5. Clicks forward
 * the team id to the selection controller, which drives SetState.
 */
using GF.Battle;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleUIDefenseTrialTeamLabelController : _tBaseUIElement<BattleUIDefenseTrialTeamLabelController>
{
    private int toggleIndex;
    private int teamId;


    private Transform iconParent { get { return uiHolder.GetUIElement<Transform>("IconParent"); } }
    private Image imageNum { get { return uiHolder.GetUIElement<Image>("num"); } }
    private GameObject gobjBGNormal { get { return uiHolder.GetUIElement<GameObject>("bg"); } }
    private GameObject gobjBGSelected { get { return uiHolder.GetUIElement<GameObject>("bgSelected"); } }

    /// <summary>
    /// Holds only the gun icons created by InitData; empty-slot placeholders are parented but not
    /// tracked here.
    /// </summary>
    List<GameObject> listIcon = new List<GameObject>();
    
    protected override void InitUIElements()
    {
        base.GetComponent<Button>().onClick.AddListener(RegisterDelegate("OnClick").Delegate_Void);
    }

    // 标签上的队伍信息
    public void InitData(int _index, int teamId, bool _forceMaxLife = false)
    {
        // Previous gun icons are destroyed before rebuilding, so calling InitData again does not
        // stack them.
        toggleIndex = _index;
        if(listIcon.Count > 0)
        {
            for (int i=0, count = listIcon.Count; i < count; ++i)
            {
                GameObject.Destroy(listIcon[i]);
            }
            listIcon.Clear();
        }
        this.teamId = teamId;

        if(teamId != 0)
        {
            // 用字典表做映射方便查找
            Dictionary<int, Gun> dicFight = new Dictionary<int, Gun>();
            for (int i = 0, count = GameData.listGun.Count; i < count; ++i)
            {
                if(GameData.listGun[i].teamId == this.teamId)
                {
                    // Dictionary.Add throws if two guns of the team share a location.
                    dicFight.Add(GameData.listGun[i].location, GameData.listGun[i]);
                }
            }
            for (int i = 1; i <= 5; ++i)
            {
                GameObject icon = null;
                if (dicFight.ContainsKey(i))
                {
                    // The bar value is life over maxLife, for example 30 of 120 gives 0.25;
                    // forcing max life shows 1 and skips the straggler marker.
                    icon = new CommonIconController.CommonIconControllerBuilder().SetGun(dicFight[i].info).SetGunLevel(dicFight[i].level).SetScrollect(_forceMaxLife ? 1 : (float)dicFight[i].life / (float)dicFight[i].maxLife).SetHideLimit(true).SetCloseTip(true).Build();
                    if (!_forceMaxLife && dicFight[i].life <= 0)
                    {
                        // A gun at zero or less life gets a copy of the straggler template from
                        // the selection controller attached to its icon.
                        GameObject straggler = GameObject.Instantiate(BattleUIDefenseTrialTeamSelectionController.Instance.gobjStragglerTemplate);
                        straggler.transform.SetParent(icon.transform);
                        straggler.SetActive(true);
                    }
                    listIcon.Add(icon);
                }
                else
                {
                    icon = GameObject.Instantiate(BattleUIDefenseTrialTeamSelectionController.Instance.gobjEmptyGunTemplate);
                    icon.SetActive(true);
                }
                icon.transform.SetParent(iconParent, false);
            }
        }
        else
        {
            // 0 是清空
        }
    }


    public void OnClick()
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        // The label keeps its team id so the selection controller can decide which tab becomes
        // selected.
        BattleUIDefenseTrialTeamSelectionController.Instance.SetToggleStateByTeamId(teamId);
    }

    public void SetState(bool isSelected)
    {
        gobjBGNormal.SetActive(!isSelected);
        gobjBGSelected.SetActive(isSelected);
        // Switches the number's tint between two fixed colours for the selected and normal states.
        imageNum.color = isSelected ? new Color(0.854f, 0.372f, 0) : new Color(0.145f, 0.165f, 0.18f);
    }
    
}
