/*
 * Runs the battle pause button and pause panel. OnClickPause toggles BattleController.isPause, and
 * UpdateState then sets Time.timeScale to 0 or back to its saved value. Losing application focus
 * pauses the battle automatically. CheckSuggestWithdraw starts a flash when no friendly gun has
 * both MRE and ammo left, and the flash flag also makes pausing play the withdraw flash.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BattleUIPauseController : _tBaseUIElement<BattleUIPauseController>
{
    public GameObject goInPause;
    public GameObject goPanel;
    public Sprite[] arrPauseState;
    public Image imagePauseState;
    public Animator animator;

    private static BattleUIPauseController _inst;
    public static BattleUIPauseController Instance { get { return _inst; } }

    /// <summary>
    /// Holds the time scale from before pausing, restored on resume; a scale of 2 becomes 0 and
    /// then 2 again.
    /// </summary>
    private float prevTimeScale;
    bool flash;

    public override void OnDestroy()
    {
        _inst = null;
        base.OnDestroy();
    }

    GameObject btnObj { get { return uiHolder.GetUIElement<GameObject>("PauseButton"); } }
    ExButton btnPause { get { return uiHolder.GetUIElement<ExButton>("Hotarea"); } }

    public void OnClickPause()
    {
        // Pausing is ignored while a skill performance is running or during a simulator battle.
        if (GF.Battle.BattleController.Instance.countSkillPerformance > 0) return;
        if (BattleSimulatorController.Instance != null && BattleSimulatorController.Instance.singleBattleType == SingleBattleType.Simulator) return;//模拟战斗中禁止暂停

        GF.Battle.BattleController.Instance.isPause = !GF.Battle.BattleController.Instance.isPause;

        UpdateState();

        // Clears all listeners before re-adding, so only one OnClickPause stays on the hot area.
        btnPause.onClick.RemoveAllListeners();
        btnPause.AddOnClickBack(OnClickPause, AudioUI.NONE);
    }

    protected override void InitUIElements(){
        _inst = this;
    }

    void OnApplicationFocus(bool isFocus)
    {
        // Auto-pauses only when focus is lost with no guide present, the button active and the
        // battle neither paused nor finished; the mission named "normal1-1" is excluded.
        if (!isFocus && GuideManagerController.Instance == null && btnObj.gameObject.activeInHierarchy && !GF.Battle.BattleController.Instance.isPause && !GF.Battle.BattleController.Instance.isBattleFinished)
        {
            if (GameData.currentSelectedMissionInfo.MissionIdName == "normal1-1"){
                return;
            }
            OnClickPause();
        }
    }

    void Start()
    {
        if (GuideManagerController.Instance == null && btnObj.gameObject.activeInHierarchy)
        {
        	btnPause.AddOnClickBack(OnClickPause, AudioUI.NONE);
        }
    }

    public void CheckSuggestWithdraw()
	{   
        if (GameData.currentSelectedMissionInfo == null || GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) 
        {
            return;
        }
		// Returns as soon as any gun has both mre > 0 and ammo > 0, so the flash starts only when
		// every gun lacks one of them. It is skipped when there is no mission or the mission is a
		// simulation.
		foreach (GF.Battle.Gun gun in GF.Battle.BattleController.Instance.listFriendlyGun)
		{
			if (gun.mre > 0 && gun.ammo > 0 ) 
            {
                return;
            }
		}

        flash = true;
        animator.Play("PauseFlash");
	}

	public void OnClickWithdraw()
    {
        // Withdraw is ignored while BattleFrameManager reports stopped time.
        if (BattleFrameManager.IsStopTime()) return;

		//撤退之前
		if( GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 4 )
		{
			// For duplicateType 4, the player must confirm before the battle-finish event fires;
			// in other battles it fires at once.
			CommonController.ConfirmBox(Data.GetLang(10066), GF.Battle.BattleController.Instance.TriggerBattleFinishEvent);
		}
		else
		{
			GF.Battle.BattleController.Instance.TriggerBattleFinishEvent();
		}
    }

    public void UpdateState()
    {
        if (GF.Battle.BattleController.Instance.isPause)
        {
            imagePauseState.sprite = arrPauseState[1];
            prevTimeScale = Time.timeScale;
            Time.timeScale = 0;
            goInPause.SetActive(true);
            goPanel.SetActive(true);

            if (flash)
            {
                animator.Play("WithdrawFlash");
            }
        }
        else
        {
            imagePauseState.sprite = arrPauseState[0];           
            Time.timeScale = prevTimeScale;
            goInPause.SetActive(false);
            goPanel.SetActive(false);
        }
    }

    public void EnablePause(bool enable)
    {
        if (btnObj == null) return;
        btnObj.gameObject.SetActive(false);        
    }
}
