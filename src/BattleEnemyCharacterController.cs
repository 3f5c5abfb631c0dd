/*
 * Drives an enemy unit that moves toward lower x to reach the player's team. It alternates between
 * advancing and fighting. Scout fills listTarget in one of two scout modes, MainLoop moves,
 * engages or falls back to advancing each tick, and a dead target triggers a rescout. Init swaps
 * the team holders so that enemyTeamData is the player's side.
 */
using GF.Battle;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleEnemyCharacterController : BattleCharacterController
{
    public bool thisIsAdvancing;
    public ScoutMode scoutMode = ScoutMode.@default;

    public BattleEnemyCharacterController()
    {
        listTarget = new List<BattleCharacterController>();
    }

    /// <summary>
    /// Ignored during coldDown. If the dead character was the current target, only default-mode
    /// units that are not advancing rescout, and they start moving when nothing is found. A taunt
    /// on the dead character is always cleared.
    /// </summary>
    public override void OnCharacterDie(BattleCharacterController character)
    {
        if (status == CharacterStatus.coldDown)
        {
            return;
        }
        if (mTarget == character)
        {
            if (scoutMode == ScoutMode.@default)
            {
                if (status != CharacterStatus.advancing)
                {
                    #region
                    Scout();
                    if (mTarget == null)
                    {
                        if (IsTeleport == false)
                            SetMemberAnimation("move");
                        status = CharacterStatus.advancing;
                    }
                    #endregion
                }
            }
        }

        if (mTargetTaunted == character)
        {
            mTargetTaunted = null;
        }
    }

    /// <summary>
    /// Keeps enemies within gun.range in the x-z plane that lie at lower x. Example: self x 10,
    /// target x 7 with the same z, range 5. The x gap is 3 ≤ 5, the squared distance is 9 ≤ 25 and
    /// the dot product is 3 &gt; 0, so the target is added.
    /// </summary>
    void DefaultScout()
    {
        listTarget.Clear();
        for (int i = 0, imax = enemyTeamData.listCharacter.Count; i < imax; i++)
        {

            var tmpX = transform.position.x - enemyTeamData.listCharacter[i].transform.position.x;
            if (tmpX > gun.range)
                continue;

            float tmp = Mathf.Pow(transform.position.x - enemyTeamData.listCharacter[i].transform.position.x, 2)
                      + Mathf.Pow(transform.position.z - enemyTeamData.listCharacter[i].transform.position.z, 2);
            if (tmp > (gun.range * gun.range))
                continue;
            Vector3 vF = new Vector3(-1, 0f, 0);
            Vector3 v = enemyTeamData.listCharacter[i].transform.position - transform.position;
            if (Vector3.Dot(vF, v) > 0)
                listTarget.Add(enemyTeamData.listCharacter[i]);
        }
    }

    /// <summary>
    /// Keeps every enemy whose x gap is at most gun.range, with no z check. That includes enemies
    /// at higher x, whose gap is negative.
    /// </summary>
    void BackScout()
    {
        listTarget.Clear();
        int[] deltas = new int[5];
        for (int i = 0, imax = enemyTeamData.listCharacter.Count; i < imax; i++)
        {
            var distance = transform.position.x - enemyTeamData.listCharacter[i].transform.position.x;
            if (distance <= gun.range)
            {
                deltas[i] = Mathf.RoundToInt(distance * 100);
                listTarget.Add(enemyTeamData.listCharacter[i]);
            }
        }
    }

    void Engage(BattleCharacterController target)
    {
        status = CharacterStatus.fighting;
        SetMemberAnimation("wait");
    }

    /// <summary>
    /// mTarget is cleared before the list is rebuilt. Engage runs only if target is non-null after
    /// ScoutInRange.
    /// </summary>
    public override void Scout()
    {
        if (BattleController.Instance.isBattleFinished)
        {
            return;
        }
        #region
        mTarget = null;
        switch (scoutMode)
        {
            case ScoutMode.@default:
                DefaultScout();
                break;
            case ScoutMode.back:
                BackScout();
                break;
        }
        ScoutInRange();
        #endregion

        if (target != null)
        {
            Engage(target);
        }
    }

    public override void MainLoop()
    {
        if (BattleController.Instance.isBattleFinished)
        {
            return;
        }
        if (IsDead()) return;
        // base.MainLoop runs before the stun check, so its logic still runs while stunned.
        base.MainLoop();
        if (isStun)
        {
            return;
        }
        switch (status)
        {
            case CharacterStatus.advancing:
                if (this.IsTeleport) return;
                Scout();
                // Moves left by realtimeSpeed * 0.05 per fixed step; speed 20 with a 0.02 s step
                // gives 0.02 units per tick.
                this.transform.localPosition -= new Vector3(this.realtimeSpeed * 0.05f * Time.fixedDeltaTime, 0, 0);
                break;
            case CharacterStatus.fighting:
                switch (scoutMode)
                {
                    case ScoutMode.@default:
                        if (target == null)
                        {
                            SetMemberAnimation("move");
                            status = CharacterStatus.advancing;
                            return;
                        }

                        float distance = Mathf.Pow(transform.position.x - target.transform.position.x, 2)
                                        + Mathf.Pow(transform.position.z - target.transform.position.z, 2);
                        // The +1 margin keeps a unit fighting a little past its firing range. With
                        // range 5, a target found within 5 is held until it is farther than 6.
                        if (distance > (gun.range + 1) * (gun.range + 1))
                        {
                            SetMemberAnimation("move");
                            status = CharacterStatus.advancing;
                            return;
                        }
                        break;
                    // In back mode a fighting unit never returns to advancing here.
                    case ScoutMode.back:
                        break;
                }
                break;
            case CharacterStatus.coldDown:
                break;
            case CharacterStatus.hitback:
                break;
            default:
                Scout();
                break;
        }
    }

    public void Advance()
    {
        SetMemberAnimation("move");
        status = CharacterStatus.advancing;
    }

    public override bool Init(Gun gun, Action callbackIfDownloaded = null)
    {
        #region
        conditionListGlobal = BattleController.Instance.conditionListGlobalEnemy;
        // conditionListGlobal is set before base.Init. InitGunCallBack is passed as the callback
        // and repeats the remaining setup using m_gun. The gun must be an EnemyGun, or the cast
        // below yields null.
        if (!base.Init(gun, new Action(InitGunCallBack)))
            return false;
        #endregion
        friendlyTeamData = BattleController.Instance.enemyTeamHolder;
        enemyTeamData = BattleController.Instance.friendlyTeamHolder;
        this.thisIsAdvancing = (this.gun as EnemyGun).isAdvance;

        #region
        for (int i = 0; i < listMember.Count; i++)
        {
            // Member i takes entry i of arrPrefabEnemyMemberPosition, so the array needs an entry
            // for every member.
            listMember[i].transform.localPosition = BattleData.arrPrefabEnemyMemberPosition[i];
        }
        #endregion

        if (thisIsAdvancing)
        {
            Advance();
        }
        else
        {
            SetMemberAnimation("wait");
        }
        return true;
    }

    public override void InitGunCallBack()
    {
        conditionListGlobal = BattleController.Instance.conditionListGlobalEnemy;
        if (!base.Init(m_gun))
            return;
        friendlyTeamData = BattleController.Instance.enemyTeamHolder;
        enemyTeamData = BattleController.Instance.friendlyTeamHolder;
        this.thisIsAdvancing = (this.gun as EnemyGun).isAdvance;

        #region
        for (int i = 0; i < listMember.Count; i++)
        {
            listMember[i].transform.localPosition = BattleData.arrPrefabEnemyMemberPosition[i];
        }
        #endregion

        if (thisIsAdvancing)
        {
            Advance();
        }
        else
        {
            SetMemberAnimation("wait");
        }
    }

    public override bool CanHitBack()
    {
        // Bosses never hit back, whatever the base rule says.
        if ((this.gun as EnemyGun).IsBoss())
            return false;
        return base.CanHitBack();
    }
}
