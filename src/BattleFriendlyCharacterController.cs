/*
 * Runs one friendly squad on the battle field as a per-tick state machine keyed on status. Init
 * places the squad on a grid cell and moves clashing squads to free cells. It then sets the squad
 * advancing. MainLoop slides a withdrawing squad left, lerps a switching squad toward
 * targetPosition, and makes idle squads scout for targets. Whoever changes pos and sets needSwitch
 * gets SwitchFormation at the end of the next MainLoop, which records the move and interrupts
 * skills that allow it. Stop, subscribed to the battle stop event, turns an advancing squad into
 * standby.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GF.Battle;

public class BattleFriendlyCharacterController : BattleCharacterController
{
	/// <summary>
	/// Polled at the end of MainLoop; BattleInteractionController sets it after writing a new pos.
	/// </summary>
	public bool needSwitch = false;
	public bool needWithDraw = false;
	private Vector3 startPosition;
	private Vector3 targetPosition;
	public GameObject prefabNapalm;
	public GameObject prefabGrenade;
	public GameObject prefabFlashBomb;
	public GameObject prefabSniperNearSkill;
	public GameObject prefabSniperFarSkill;
	public GameObject prefabSniperHumanSkill;
	public GameObject prefabSmokeBomb;
	public GameObject prefabFlare;
	public GameObject prefabRifleGrenadeSkill;
	/// <summary>
	/// Grid cell the squad belongs to; writing it alone moves nothing until SwitchFormation reads
	/// it.
	/// </summary>
	public GridPos pos;
	public Material[] arrMaterialRangeArea;
	/// <summary>
	/// Seconds spent in the current switch, divided by switchDistance in the MainLoop lerp factor.
	/// </summary>
	private float switchTime = 0f;
	private float switchDistance = 0f;

	public void ActivateSkill()
	{
	}

	public void SwitchFormation()
	{
		// Cleared first so one request gives exactly one switch.
		needSwitch = false;
		BattleController.Instance.TriggerStopEvent();
		targetPosition = BattleData.GetPositionFromGrid(pos);
		BattleRecorderController.Instance.AddFormationAction(gun.id, pos);
		startPosition = transform.localPosition;
		// Already on the target cell: only an advancing squad changes state, to standby with the
		// wait animation.
		if (targetPosition == startPosition)
		{
            if (status == CharacterStatus.advancing)
            {
                status = CharacterStatus.standby;
                SetMemberAnimation("wait", 1, true);
            }
			return;
		}
		status = CharacterStatus.switching;
		switchTime = 0f;
		switchDistance = (Vector3.Distance(startPosition, targetPosition));
		// Passes -1 when the target lies at a smaller x, the same value Withdraw passes for its
		// leftward move.
		int speed = targetPosition.x < startPosition.x ? -1 : 1;
		SetMemberAnimation("move", speed, true);
		for (int i = 0; i < listMember.Count; i++)
		{
			CSkillInstance skill = listMember[i].GetCurSkillInstance();
			if (skill != null && skill.IsCanInterrupt())
			{
				skill.InterruptSkill();
			}
		}
	}

	public void Withdraw()
	{
		// The squad leaves friendlyTeamData before the die event fires, so the grid lookups in
		// BattleInteractionController no longer find it.
		friendlyTeamData.Remove(this);
		BattleRecorderController.Instance.AddWithdrawAction(gun.id);
		for (int i = 0; i < listMember.Count; i++)
		{
			listMember[i].StopAllSkill();
		}
		status = CharacterStatus.withdraw;
		SetMemberAnimation("move", -1, true);
		BattleController.Instance.TriggerCharacterDieEvent(this);
		CommonAudioController.PlayCharacterVoice(gun.info.code, VoiceType._RETREAT_);
	}

	public override void Scout()
	{
		// Does nothing while listFriendlyTarget is empty. An advancing squad that sees targets
		// raises the stop event, which makes every subscribed squad's Stop halt its advance. A
		// switching squad does not raise it.
		if (BattleController.Instance.listFriendlyTarget.Count > 0)
		{
			if (status != CharacterStatus.switching)
			{
                if (status == CharacterStatus.advancing)
                {
					BattleController.Instance.TriggerStopEvent();
				}
			}
			ScoutInRange();
			if (target != null)
			{
				status = CharacterStatus.fighting;
			}
		}
	}

	private void CheckSkillTriggerProbability()
	{
	}

	public override void MainLoop()
	{
		// After the battle ends only withdrawing squads keep moving.
		if (BattleController.Instance.isBattleFinished && status != CharacterStatus.withdraw)
		{
			return;
		}
		base.MainLoop();
		switch (status)
		{
			case CharacterStatus.withdraw:
			{
				if (IsDead()) return;
				// Moves left by gun.speed * 0.15 per fixed step, e.g. speed 10 and fixedDeltaTime
				// 0.02 give 0.03 units. friendlyArmySpeed is subtracted too while the army
				// advances.
				transform.localPosition -= new Vector3(gun.speed * 0.15f * Time.fixedDeltaTime, 0f);
				if (BattleController.isAdvancing)
				{
					transform.localPosition -= new Vector3(BattleController.friendlyArmySpeed, 0f);
				}
				return;
			}
			case CharacterStatus.switching:
			{
				// Vector3.Lerp clamps t at 1, so the squad lands exactly on targetPosition and the
				// equality test below can succeed. t is read before switchTime grows, so the first
				// tick stays at startPosition. Example: distance 2, speed 10 gives t = 0.02 more
				// per tick, so arrival takes 50 ticks.
				transform.localPosition = Vector3.Lerp(startPosition, targetPosition, switchTime / switchDistance * gun.speed * 0.2f);
				switchTime += Time.fixedDeltaTime;
				if (transform.localPosition == targetPosition)
				{
                    status = CharacterStatus.standby;
                    SetMemberAnimation("wait", 1, true);
				}
				BattleController.Instance.CheckFormation();
				break;
			}
			case CharacterStatus.fighting:
			{
				break;
			}
			case CharacterStatus.hitback:
			{
				break;
			}
			default:
			{
				Scout();
				break;
			}
		}
		// Checked after the state switch, so a new request during a switch restarts from the
		// current localPosition.
		if (needSwitch)
		{
			SwitchFormation();
		}
	}

	public override bool Init(Gun gun, Action callbackIfDownloaded = null)
	{
		this.gun = gun;
		BattleController.Instance.StopEvent += Stop;
		conditionListGlobal = BattleController.Instance.conditionListGlobalFriendly;
		listTarget = BattleController.Instance.listFriendlyTarget;
		// Ammo and ration flags are set only when a mission is selected and it is not a
		// simulation.
		if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.missionType != MissionType.simulation)
		{
			isOutOfAMMO = gun.ammo == 0;
			isOutOfMRE = gun.mre == 0;
		}
		// base.Init gets InitGunCallBack, which calls this Init again with the stored gun; a false
		// result stops placement here.
		if (!base.Init(gun, InitGunCallBack))
		{
			return false;
		}
		// Missions with duplicateType 3 place squads by their vice position, all others by the
		// main one.
		SubGunType subGunType = (GameData.currentSelectedMissionInfo == null || GameData.currentSelectedMissionInfo.duplicateType != 3) ? SubGunType.main : SubGunType.vice;
		GridPos pos = ((ExGun)gun).GetPos(subGunType);
		var listGun = BattleController.Instance.listFriendlyGun;
		int index = listGun.IndexOf(gun);
		// A gun missing from the list counts every listed gun as earlier.
		if (index < 0) index = listGun.Count;
		int skip = 0;
		bool held;
		bool moved = false;
		// A place a gun earlier in the list already holds sends this squad back to (0,0) to search
		// for a free cell from there; squads sent back before it take the first free cells. The
		// first gun of a place keeps it.
		if (listGun.Exists((Gun g) => IsSamePos(g, gun, subGunType) && g != gun && listGun.IndexOf(g) < index))
		{
			pos.x = 0;
			pos.y = 0;
			moved = true;
			// skip counts earlier guns that are not the first holder of their place, i.e. squads
			// already sent back, so this one passes that many free cells. Example: A, B and C all
			// at (1,0): B gets skip 0 and stays at (0,0); C gets skip 1, passes (0,0) and takes
			// (0,1).
			skip = listGun.FindAll((Gun h) => listGun.IndexOf(h) < index && listGun.FindIndex((Gun g) => IsSamePos(g, h, subGunType)) < listGun.IndexOf(h)).Count;
		}
		// Cells are tested against every other gun's stored position, not against positions moved
		// here. y runs 0 to 2, then x steps up.
		while (moved && ((held = listGun.Exists((Gun g) => ((ExGun)g).GetPos(subGunType).x == pos.x && ((ExGun)g).GetPos(subGunType).y == pos.y && g != gun)) || skip > 0))
		{
			if (!held) skip--;
			pos.y += 1;
			if (pos.y > 2)
			{
				pos.x += 1;
				pos.y = 0;
			}
		}
		this.pos = pos;
		friendlyTeamData = BattleController.Instance.friendlyTeamHolder;
		enemyTeamData = BattleController.Instance.enemyTeamHolder;
		transform.localPosition = BattleData.GetPositionFromGrid(pos);
		// A lone member is shifted 0.75 left. Larger squads take preset member positions by list
		// index.
		if (listMember.Count == 1)
		{
			listMember[0].transform.localPosition -= new Vector3(0.75f, 0f);
		}
		else
		{
			for (int i = 0; i < listMember.Count; i++)
			{
				listMember[i].transform.localPosition = BattleData.arrPrefabFriendlyMemberPosition[i];
			}
		}
		status = CharacterStatus.advancing;
		SetMemberAnimation("move", 1, true);
		CheckSkillTriggerProbability();
		// When gun protection breaks, any pending switch is dropped and the squad withdraws.
		breakGunProtect = delegate
		{
            status = CharacterStatus.withdraw;
			needSwitch = false;
			Withdraw();
			BattleUIFloatingStatusController.Instance.Reset();
		};
		return true;
	}

	public override void InitGunCallBack()
	{
		Init(gun);
	}

    private void Stop()
    {
        if (status == CharacterStatus.advancing)
        {
            status = CharacterStatus.standby;
            SetMemberAnimation("wait", 1, true);
        }
    }

	/// <summary>
	/// Compares only x and y of the chosen sub-gun position.
	/// </summary>
	private static bool IsSamePos(Gun a, Gun b, SubGunType subGunType)
	{
		GridPos pa = ((ExGun)a).GetPos(subGunType);
		GridPos pb = ((ExGun)b).GetPos(subGunType);
		return pa.x == pb.x && pa.y == pb.y;
	}

}
