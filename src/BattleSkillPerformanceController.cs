/*
 * Plays the skill cut-in for friendly characters and drives the battle camera toward or away from
 * a focused member. Awake subscribes to the battle controller's skill-activation event. The
 * handler fills the caption texts and, when skill performance is enabled, shows the gun's large
 * portrait, starts the "Play" animation and pauses the game. OnPerformanceFinish undoes all of
 * that and re-raises the event with nulls. Update eases the camera each frame according to the
 * isFocus and cameraReturn flags, which CameraFocus, CameraReturn and BattleFinishCameraFocus set.
 */
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;

public class BattleSkillPerformanceController : MyMonoBehaviour 
{
    private const string cStrPlayAnim = "Play";
    public static BattleSkillPerformanceController instance;
    public BattleMemberController currentFocusedMember;
    public CSkillInstance currentPerformaceSkill;
    public Transform transformCamera;
    public Animator animator;
    public Transform picHolder;
    public Text textGunCode;
    public Text textSkillName;
    public Text textGunType;
    public Vector3 offset;
    public bool isFocus;
    public bool cameraReturn;
    private int skillid;

    void Awake()
    {
        instance = this;
        BattleController.Instance.ActivateSkillEvent += BattleSkillPerformanceController_ActivateSkillEvent;
    }
    
    void OnDestroy()
    {
        instance = null;
    }
    void BattleSkillPerformanceController_ActivateSkillEvent(BattleCharacterController character, CSkillInstance inst)
    {
        // Enemy skills, null characters and skills fired after the battle ends get no cut-in; the
        // null case also absorbs the event re-raised by OnPerformanceFinish.
        if (character == null || BattleController.Instance.isBattleFinished || !character.isFriendly)
        {
            return;
        }
        Gun gun = character.gun;
        textGunCode.text = gun.info.name;
        textSkillName.text = inst.name;
		textGunType.text = gun.info.type.ToString ();
        currentFocusedMember = character.listMember[0];
        currentPerformaceSkill = inst;
        if (ConfigData.skillPerformance)
        {
            skillid = inst.mSkillCfg.id;
            // The portrait shows its damaged variant only when the gun is damaged and the current
            // mission is not of the NewWorld duplicate type.
            CommonController.LoadBigPic(gun, picHolder, gun.currentSkinId).SwitchDamaged(gun.isDamaged && !(GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == DuplicateType.NewWorld), null);
            animator.SetBool(BattleSkillPerformanceController.cStrPlayAnim, true);
            BattleFrameManager.GamePause(true);
			// Raising the sorting order to 11 draws the focused member above the cut-in layer;
			// OnPerformanceFinish resets it to 0.
			currentFocusedMember.GetComponent<MeshRenderer> ().sortingOrder = 11;
        }
        CommonAudioController.PlayBattle(AudioBT.BT_skill_cutin);
    }
    void Update()
    {
        // While a recorded battle is playing back, this controller leaves the camera alone.
        if (BattleRecorderController.Instance.mode == RecordType.Play)
        {
            return;
        }
        if (isFocus)
        {
            if (cameraReturn)
            {
                // Each frame the camera covers 40% of the remaining gap to the default battle
                // view, so a 10-unit gap shrinks to 6, then 3.6. The step is per frame, not per
                // second.
                transformCamera.position -= 0.4f * (transformCamera.position - new Vector3(BattleController.Instance.friendlyArmyOffset + CommonFieldInteractionController.dragOffset.x, -0.4444444f * CommonFieldInteractionController.scale, CommonFieldInteractionController.scale + CommonFieldInteractionController.dragOffset.y));
            }
            else if (currentFocusedMember != null)
            {
                // Follows the focused member plus offset at 20% of the remaining distance per
                // frame, a slower ease than the return.
                transformCamera.position -= 0.2f * (transformCamera.position - currentFocusedMember.transform.position - offset);
            }
        }
    }
    public void BattleFinishCameraFocus(BattleMemberController focusedMember)
    {
        currentFocusedMember = focusedMember;
        CameraFocus();
    }
    public void CameraFocus()
    {
        isFocus = true;
        cameraReturn = false;
    }
    public void CameraReturn()
    {
        cameraReturn = true;
    }
    public void OnPerformanceFinish()
    {
        animator.SetBool(BattleSkillPerformanceController.cStrPlayAnim, false);
        // The game is unpaused before the event is re-raised, so any listener reacting to the null
        // activation runs with the battle already running.
        BattleFrameManager.GamePause(false);
        currentPerformaceSkill = null;
        foreach (CommonPicController comp in picHolder.GetComponentsInChildren<CommonPicController>(true))
        {
            GameObject.Destroy(comp.gameObject);
        }
        isFocus = false;
		if (currentFocusedMember != null) {
			currentFocusedMember.GetComponent<MeshRenderer> ().sortingOrder = 0;
		}
        if (BattleController.Instance.isBattleFinished)
        {
            return;
        }
        // Raises the skill event with null arguments; this class's own handler ignores it, so the
        // signal is only for other subscribers.
        BattleController.Instance.TriggerActivateSkillEvent(null, null);
    }
    public void PlayEffect(int effectId)
    {
        if (currentFocusedMember == null || BattleController.Instance.isBattleFinished)
        {
            return;
        }
        // Spawns the skill-activation effect one unit above the focused member, then flashes the
        // member white.
        BattleController.Instance.CreateEffect(EffectType.技能发动, currentFocusedMember.transform, new Vector3(0f, 1f, 0f), true, 10);

        if (currentFocusedMember != null)
        {
            currentFocusedMember.animator.Play("WhiteFlash");
        }
    }
}
