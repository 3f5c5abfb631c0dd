/*
 * Shows one team slot's status, and for busy guns a countdown, inside a team bar. Init finds the
 * gun at the given team and location. An empty slot or idle gun gets a dimmed label and no timer.
 * A gun under repair or in training gets a tinted image and an endTime from its matching action.
 * OnClick opens the repair or training scene for those two states.
 */
using UnityEngine;
using System;
using GF.Battle;

public class HomeTeamListMemberController : MonoBehaviour
{
    public UnityEngine.UI.Text textStatus ;
    public UnityEngine.UI.Text textRestTime ;
    public UnityEngine.UI.Image imageSelf ;

    private long restTime = 0;
    /// <summary>
    /// Stays 0 for empty, idle or other-status slots, so InvokeRestTime writes zeros for them.
    /// </summary>
    private long endTime = 0;


    GF.Battle.Gun gun ;

    public void Init(int teamId,int localPosition)
    {
        var gun = GameData.listGun.Find(g=>g.teamId==teamId&&g.location==localPosition);
        this.gun = gun ;
        if( gun == null )
        {
            textStatus.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.空闲_218);
            textStatus.color = new Color( 1 , 1 , 1 , 0.52f ) ;
            textRestTime.gameObject.SetActive(false);
            return ;
        }
        switch( gun.status )
        {
            case GunStatus.normal:
                textStatus.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.待命_219);
                textStatus.color = new Color( 1 , 1 , 1 , 0.52f ) ;
                textRestTime.gameObject.SetActive(false);
                break ;
            case GunStatus.fix:
                textStatus.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.修复中_144); 
                imageSelf.color = ColorData.fix;
                // A matching fix action must exist for a gun in fix status, since its fields are
                // read without a null check.
                var fixAction = GameData.listFixAction.Find(fix=>fix.Gun==gun);
                // Repair end is action start plus the gun's fix duration, e.g. start 2000 and
                // duration 600 give 2600.
                endTime = fixAction.startTime + Convert.ToInt64(fixAction.Gun.GetFixDuration()) ;
                break ;
            case GunStatus.research:
                textStatus.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.训练中_139); 
                imageSelf.color = ColorData.reserch;
                var researchAction = GameData.listResearchAction.Find(action=>action.Gun==gun);
                endTime = researchAction.endTime;
                break ;
        }
    }

    public void InvokeRestTime( long currentTime )
    {
        if( endTime <= currentTime )
        {
            textRestTime.text = "00:00:00";
            return ;
        }
        restTime = endTime - currentTime ;
        // The long remainder is narrowed to int because the formatter takes an int.
        textRestTime.text = GameData.FormatLongToTimeStr((int)restTime,false);
    }

    public void OnClick()
    {
        if( gun == null ) return ;

        switch( gun.status )
        {
            case GunStatus.normal:
                break ;
            case GunStatus.fix:
                CommonController.GotoScene("Reinforcement");
                break ;
            case GunStatus.research:
                CommonController.GotoScene("Research");
                break ;
        }   
    }
}
