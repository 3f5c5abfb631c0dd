/*
 * Turns pointer input into camera moves and squad swaps on the battle grid. Panning and the base
 * class's pinch scale feed dragOffset and scale. MainLoop turns them into a camera position that
 * follows friendlyArmyOffset. Pressing a grid cell that holds a friendly squad starts a drag,
 * which can slow time. OnDrag tracks the hovered cell and its occupant. OnPointerUp either opens
 * the floating status for the squad or swaps grid cells by writing pos and needSwitch, which the
 * squads act on in their own MainLoop. Scale and drag offset live in static fields, so a new
 * instance starts where the last left off.
 */
using UnityEngine;
using GF.Battle;
using UnityEngine.EventSystems;

public class BattleInteractionController : CommonFieldInteractionController
{
	public BattleSkillPerformanceController skillPerformanceController;
	public Transform transformCameraPosition;
	public Transform selectedFeedback;
	public Transform targetFeedback;
	public Animator animatorGrid;
	public Animator animatorLight;
    public BattleUIFloatingStatusController floatingStatusController;
    public Transform transformViewAngle;
	private bool isDragingCharacter = false;
	public BattleFieldTeamHolder enemyTeamData;
	public BattleFieldTeamHolder friendlyTeamData;
	public BattleFriendlyCharacterController selectedCharacter;
	public BattleFriendlyCharacterController exchangedCharacter;
	/// <summary>
	/// An x of -1 means no valid target cell.
	/// </summary>
	private GridPos targetGridPosition = new GridPos(-1, 0, GridPos.GridType.grid3x3);
    private static float savedScale = 0;
    private static Vector2 savedDragOffset = new Vector2(0, 0);

    private void Awake()
    {
        BattleController.Instance.ActivateSkillEvent += BattleInteractionController_ActivateSkillEvent;
        // Paired with DeRegister in OnDestroy.
        BattleFrameManager.Register(MainLoop);
        dragOffset = savedDragOffset;
        scale = savedScale;
        // UpdateScalePos applies the restored values and writes them back to the statics.
        UpdateScalePos();
    }

    protected override void UpdateScalePos()
    {
        base.UpdateScalePos();
        savedScale = scale;
        savedDragOffset = dragOffset;
    }

    private void OnDestroy()
    {
        BattleFrameManager.DeRegister(MainLoop);
    }

    private void BattleInteractionController_ActivateSkillEvent(BattleCharacterController character, CSkillInstance inst)
    {
        // Interaction is off while skill performance is enabled and the event carries a character;
        // any other activation event turns it back on.
        bool isSkillPerform = character != null && ConfigData.skillPerformance;
		isInteractable = !isSkillPerform;
    }
	
	private void MainLoop()
	{
		if (!isInteractable)
		{
			return;
		}
		// Example: army offset 10, drag (0.5, -1) and scale 3 give (10.5, -1.333, 2).
		transformCameraPosition.localPosition = new Vector3(BattleController.Instance.friendlyArmyOffset + dragOffset.x, -0.4444444f * scale, scale + dragOffset.y);
	}

	protected override void Update()
	{
        base.Update();
        // While IsGamePause reports a pause, MainLoop also runs from Update, so the camera keeps
        // tracking pan and zoom.
        if (BattleFrameManager.IsGamePause())
        {
            MainLoop();
        }
	}

    /// <summary>
    /// Left empty; the camera is placed by MainLoop instead of the base logic.
    /// </summary>
    protected override void UpdateCameraPosition()
    {
    }

	public override void OnDrag(PointerEventData eventData)
	{
		if (!isInteractable)
		{
			return;
		}
		// Two or more touches are left to scaling.
		if (Input.touchCount < 2)
		{
			if (isDragingCharacter)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					if (hit.collider.gameObject.name == "InteractionGrid")
					{
						targetGridPosition = BattleData.GetGridPositionFromClick(hit.point);
						// May be null for an empty cell or the selected squad itself for its own
						// cell.
						exchangedCharacter = GetCharacterFromGrid(targetGridPosition) as BattleFriendlyCharacterController;
						targetFeedback.gameObject.SetActive(true);
						targetFeedback.localPosition = BattleData.GetPositionFromGrid(targetGridPosition) + new Vector3(-0.6f, 0.02f);
					}
					else
					{
						// Any other hit clears the target; a raycast miss keeps the last one.
						targetGridPosition = new GridPos(-1, 0, GridPos.GridType.grid3x3);
						targetFeedback.gameObject.SetActive(false);
					}
				}
			}
			else
			{
                // Example: moving the pointer 100 pixels right lowers dragOffset.x by 1 from its
                // start.
                dragOffset = startCameraPos - (eventData.position - startPointerPos) * 0.01f;
                UpdateScalePos();
			}
		}
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		if (!isInteractable)
		{
			return;
		}
		if (Input.touchCount == 2)
		{
			isScaling = true;
			startDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
			return;
		}
		if (isDragingMap)
		{
			return;
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			if (hit.collider.gameObject.name != "InteractionGrid")
			{
				return;
			}
			GridPos pos = new GridPos(-1, 0, GridPos.GridType.grid3x3);
			pos = BattleData.GetGridPositionFromClick(hit.point);
			selectedCharacter = GetCharacterFromGrid(pos) as BattleFriendlyCharacterController;
			if (selectedCharacter == null)
			{
				return;
			}
			isDragingCharacter = true;
            // Bullet time applies only with the setting on, no guide present and a normal recorder
            // mode; OnPointerUp restores it.
            if (ConfigData.bulletTime && !GuideManagerController.Instance && BattleRecorderController.Instance.mode == RecorderMode.Normal)
            {
                Time.timeScale = 0.3f;
            }
			animatorGrid.SetBool("Play", true);
			selectedFeedback.gameObject.SetActive(true);
			selectedFeedback.localPosition = BattleData.GetPositionFromGrid(pos) + new Vector3(-0.6f, 0.02f, 0f);
		}
	}

	private BattleCharacterController GetCharacterFromGrid(GridPos pos)
	{
		// Casts every friendly to BattleFriendlyCharacterController; returns the first whose pos
		// matches, or null for an empty cell.
		BattleCharacterController character = null;
		foreach (BattleCharacterController item in friendlyTeamData.listCharacter)
		{
            if ((item as BattleFriendlyCharacterController).pos == pos)
			{
				character = item;
				break;
			}
		}
		return character;
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		if (!isInteractable)
		{
			return;
		}
		if (isDragingCharacter)
		{
			bool isPiercingBuff = false;
			foreach (BattleCharacterController c in friendlyTeamData.listCharacter)
			{
				if (c.conditionListSelf.Exists(CharacterConditionType.piercingBuff))
				{
					isPiercingBuff = true;
					break;
				}
			}
            // Time scale stays slowed while any friendly holds a piercingBuff condition.
            if (!isPiercingBuff && !GuideManagerController.Instance && BattleRecorderController.Instance.mode == RecorderMode.Normal)
            {
                Time.timeScale = 1f;
            }
			isDragingCharacter = false;
			animatorGrid.SetBool("Play", false);
			selectedFeedback.gameObject.SetActive(false);
			targetFeedback.gameObject.SetActive(false);
			// Dropping a squad on its own cell shows its floating status. Any other valid cell
			// swaps the two squads: the occupant takes the selected squad's old cell, and the
			// selected squad takes the target. Both are flagged needSwitch.
			if (targetGridPosition.x != -1 && selectedCharacter != null)
			{
				if (exchangedCharacter == selectedCharacter)
				{
                    if (floatingStatusController.character != selectedCharacter)
                    {
                        floatingStatusController.Switch(selectedCharacter);
                    }
                    targetGridPosition = new GridPos(-1, 0, GridPos.GridType.grid3x3);
                    exchangedCharacter = null;
				}
				else
				{
                    // An empty target cell moves only the selected squad.
                    if (exchangedCharacter != null)
                    {
                        exchangedCharacter.pos = selectedCharacter.pos;
                        exchangedCharacter.needSwitch = true;
                    }
					BattleController.Instance.TriggerSwitchFormationEvent();
					selectedCharacter.pos = targetGridPosition;
					selectedCharacter.needSwitch = true;
					selectedCharacter = null;
					targetGridPosition = new GridPos(-1, 0, GridPos.GridType.grid3x3);
				}
				return;
			}
            // Without a valid target, releasing over the selected squad's own cell opens its
            // floating status.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.gameObject.name != "InteractionGrid")
                {
                    return;
                }
                GridPos pos = new GridPos(-1, 0, GridPos.GridType.grid3x3);
				pos = BattleData.GetGridPositionFromClick(hit.point);
                if (selectedCharacter == GetCharacterFromGrid(pos) as BattleFriendlyCharacterController)
                {
                    floatingStatusController.Switch(selectedCharacter);
                }
            }
		}
	}
}
