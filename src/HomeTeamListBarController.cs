/*
 * Builds one row of the home team list and keeps its countdown text current. Init looks for a gun
 * at location 1 of the team whose status is normal or operation. If one exists, the row shows a
 * single team-wide activity (auto mission, sortie or operation) with one endTime. Otherwise it
 * spawns five member rows, one per location from 1 to 5. The list controller calls InvokeRestTime
 * every second; the row either formats its own remaining time or passes the time on to each member
 * row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GF.Battle;

public class HomeTeamListBarController : MonoBehaviour
{
    /// <summary>
    /// Which team-wide activity the row shows; none means the row uses member rows instead.
    /// </summary>
    public enum HomeListBarType
    {
        none = 0,
        Mission,
        AutoMission,
        Operation,
    }

    private int teamId;

    public UnityEngine.UI.Text textTeamId ;
    public GameObject prefabMember ;
    public GameObject goAllTeam ;

    public UnityEngine.UI.Text textMissionType ;
    public UnityEngine.UI.Text textCampAndSub ;
    public UnityEngine.UI.Text textRestTime ;

    public Transform transGroup ;
    /// <summary>
    /// Compared with GameData.GetCurrentTimeStamp values; 0 tells InvokeRestTime to delegate to the
    /// member rows.
    /// </summary>
    public int endTime = 0;
    public int restTime = 0;

    HomeListBarType type = HomeListBarType.none;

    List<HomeTeamListMemberController> listMember = new List<HomeTeamListMemberController>();

    public void Init( int teamId )
    {
        this.teamId = teamId;
        textTeamId.text = teamId.ToString();

        // Only a gun at location 1 that is idle or on an operation chooses a team-wide display.
        // Any other status at that location, or no gun there, leads to the else branch and
        // per-member rows.
        if( GameData.listGun.Find(g=>g.teamId == teamId && g.location == 1 && (g.status == GunStatus.normal || g.status == GunStatus.operation)) != null )
        {
            var gun = GameData.listGun.Find(g=>g.teamId == teamId && g.location == 1 && (g.status == GunStatus.normal || g.status == GunStatus.operation)) ;
            goAllTeam.SetActive(true);
            if( gun.status == GunStatus.normal )
            {
                // An idle gun at location 1 means either the shared auto mission, when this team
                // id is listed in it, or else the current manual mission.
                if( IsExistAutoMission(teamId) )
                {
                    var missionInfo = GameData.listMissionInfo.Find(info=>info.id == GameData.autoMissionAction.info.missionId);
                    textMissionType.text = Data.GetLang(LanguageConfig.ELANS_TYPE_MISSION.自律作戦_02544);
                    textCampAndSub.text = missionInfo.ToString() ;
                    type = HomeListBarType.AutoMission;
                    endTime = GameData.autoMissionAction.endTime;
                }
                else
                {
                    var info = GameData.missionAction.missionInfo;
                    textMissionType.text = Data.GetLang(LanguageConfig.ELANS_TYPE_MISSION.出撃_02545); 
                    // A negative campaign means the mission has no campaign/sub pair, so its name
                    // is shown. Otherwise campaign 3 sub 2 renders as " 3 - 2", with the emergency
                    // label filling the leading slot for emergency missions.
                    if( info.campaign < 0 )
                        textCampAndSub.text = info.name ;
                    else
                        textCampAndSub.text = string.Format("{0} {1} - {2}" , info.missionType == MissionType.Emergency ? Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.緊急_02589) : string.Empty , info.campaign.ToString() , info.sub.ToString()) ;
                    type = HomeListBarType.Mission;
                    endTime = GameData.missionAction.turnEndTime;
                }
                
            }
            else if( gun.status == GunStatus.operation )
            {
                var opAction = GameData.listOperationAction.Find(action=>action.teamId == teamId);
                type = HomeListBarType.Operation;
                // End is operation start plus configured duration, e.g. start 1000 and duration
                // 3600 give endTime 4600.
                endTime = opAction.startTime + opAction.operationInfo.duration ;
                textMissionType.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OPERATION.作戦展開中_02612);
                textCampAndSub.text = opAction.operationInfo.ToString() ;
            }
        }
        else
        {
            // Each index is the location a member row looks up, so an empty slot still gets a row
            // showing its free state.
            for( int index = 1 ; index <= 5 ; index ++ )
            {
                var member = GameObject.Instantiate(prefabMember).GetComponent<HomeTeamListMemberController>();
                this.listMember.Add(member);
                member.transform.SetParent(transGroup,false);
                member.Init(teamId,index);
            }
        }
    }

    /// <summary>
    /// Scans the one auto-mission action's team list; returns false when there is no auto mission.
    /// </summary>
    public bool IsExistAutoMission( int teamId ) 
    {
        if( GameData.autoMissionAction != null )
            foreach( var id in GameData.autoMissionAction.listTeamId )
            {
                if( id == teamId )
                    return true ;
            }
        return false ;
    }

    /// <summary>
    /// With a nonzero endTime, a passed end shows zeros; otherwise e.g. endTime 5000 and
    /// currentTime 1400 give restTime 3600 for the formatter. With zero, each member row computes
    /// its own countdown.
    /// </summary>
    public void InvokeRestTime( int currentTime )
    {
        if( endTime != 0 )
        {
            if( endTime <= currentTime )
            {
                textRestTime.text = "00:00:00";
                return ;
            }
            restTime = endTime - currentTime ;
            textRestTime.text = GameData.FormatLongToTimeStr(restTime,false);
        }
        else
        {
            foreach( var member in listMember )
            {
                member.InvokeRestTime(Convert.ToInt64(currentTime));
            }
        }
    }

    /// <summary>
    /// The target scene depends on the global mission action alone, not on this row's type or team.
    /// </summary>
    public void OnClick()
    {
        if( GameData.missionAction == null )
        {
            CommonController.GotoScene("MissionSelection");
            return ;
        }

        GameData.currentSelectedMissionInfo = GameData.missionAction.missionInfo ;
        CommonController.GotoScene("Deployment");
    }
}
