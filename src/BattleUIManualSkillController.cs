/*
 * Holds the auto/manual skill toggle and the per-character manual skill controllers. At start-up
 * the saved preference is loaded and applied without saving. A click applies the new mode and
 * saves it. Init creates one controller per friendly character.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;

public class BattleUIManualSkillController : _tBaseUIInstance<BattleUIManualSkillController>
{
	public List<BattleManualSkillController> listManualSkillController = new List<BattleManualSkillController>();

    private ExButton btnAutoSkill { get { return uiHolder.GetUIElement<ExButton>("Setting/Auto"); } }
    private Image imageAutoSkillCircle { get { return uiHolder.GetUIElement<Image>("Setting/Circle"); } }

    private ExButton btnManualSkill { get { return uiHolder.GetUIElement<ExButton>("Setting/Manual"); } }


	private Transform holderManualSkillHolder		{ get { return uiHolder.GetUIElement<Transform>("CharacterLabels"); } }

	private BattleManualSkillController GetManualSkill(int index)
	{
		return listManualSkillController[index];
	}

	protected override void InitUIElements()
	{
		Instance = this;
        
        // Only the button for the current mode is visible, so the Auto button passes false to turn
        // auto off and the Manual button passes true.
        btnAutoSkill.AddOnClick( SwtichAutoSkill, false, AudioUI.UI_default);
        btnManualSkill.AddOnClick( SwtichAutoSkill, true, AudioUI.UI_default);

        SkillUtils.LoadAutoSkillPref();

        _SwtichAutoSkill( SkillUtils.AutoSkill );
    }

    /// <summary>
    /// Logs the switch with the battle recorder if one exists, shows the button that matches the
    /// mode and stores the mode in SkillUtils.AutoSkill.
    /// </summary>
    private void _SwtichAutoSkill(bool auto)
    {
        if (BattleRecorderController.Instance != null)
        { 
            BattleRecorderController.Instance.AddAutoSkillSwitch( auto );
        }

        btnAutoSkill.gameObject.SetActive(auto);
        imageAutoSkillCircle.gameObject.SetActive( auto );
        btnManualSkill.gameObject.SetActive(!auto);
        SkillUtils.AutoSkill = auto;
    }

    public void SwtichAutoSkill(bool auto)
    {
        _SwtichAutoSkill(auto);
        SkillUtils.SaveAutoSkillPref();
    }

	public void Init()
	{
		// Adds one controller per friendly character, with indexes matching listCharacter. It
		// appends to the list, so a second call would add duplicates.
		for(int index = 0; index < BattleController.Instance.friendlyTeamHolder.listCharacter.Count; index++)
		{
			listManualSkillController.Add(Prefab.CreateBattleManualSkillController(index, holderManualSkillHolder));
		}
	}

	public void Show()
	{
        gameObject.SetActive( true );
	}

	public void Hide()
	{
        gameObject.SetActive( false );
    }

}
