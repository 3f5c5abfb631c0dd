/*
 * Shows one bar per team, for teams 1 to 8, and refreshes their countdowns every second. Init
 * starts the repeating timer and also updates once right away, so times appear immediately.
 * Closing plays the tween in reverse; 0.5 seconds later it cancels the timer, destroys every bar,
 * hides the panel and shows the home arrow again.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeTeamListController : _tBaseUIInstance<HomeTeamListController>
{
    public UnityEngine.Transform transBarGroup ;
    public ExButton btnClose
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("ArrowOut/Button") ;
        }
    }
    List<HomeTeamListBarController> listHomeTeamListBarController = new List<HomeTeamListBarController>();

    public TweenPosition tweenPosition ;

    public void Init()
    {
        for( int index = 1 ; index <= 8 ; index ++ )
        {
            // dictTeam must contain keys 1 through 8. The break stops at the first gun that is not
            // idle, so each team gets at most one bar.
            var listGun = GameData.dictTeam[index];
            foreach( var gun in listGun )
            {
                if( gun.status != GunStatus.normal ) 
                {
                    InstantiateTeamListBar(index);
                    break ;
                }
            }
        }
        CommonController.InvokeRepeating(UpdateCurrentTime,1,1,this) ;
        this.UpdateCurrentTime() ;

        btnClose.AddOnClickBack(OnClickArrowIn, AudioUI.UI_cancel);
    }

    public void InstantiateTeamListBar( int teamId )
    {
        var listBar = Prefab.CreateHomeTeamListBarController(transBarGroup);
        listHomeTeamListBarController.Add(listBar);
        listBar.Init(teamId);
    }

    public void UpdateCurrentTime()
    {
        foreach( var listBar in listHomeTeamListBarController )
        {
            listBar.InvokeRestTime(GameData.GetCurrentTimeStamp());
        }
    }

    public void OnClickArrowIn()
    {
        if( gameObject.activeInHierarchy )
        {
            tweenPosition.ToFrom = true ;
            tweenPosition.Play();
            CommonController.Invoke(InvokeSetGoTeamListActiveFalse,0.5f,this,false);
        }
    }

    public void InvokeSetGoTeamListActiveFalse()
    {
        // Cancelling before destroying stops the repeating update from touching bars that are
        // being removed.
        CommonController.CancelInvoke(this);
        while( listHomeTeamListBarController.Count != 0 )
        {
            GameObject.Destroy(listHomeTeamListBarController[0].gameObject);
            listHomeTeamListBarController.Remove(listHomeTeamListBarController[0]);
        }
        gameObject.SetActive(false);
        HomeController.Instance.goArrow.SetActive(true);
    }

    protected override void InitUIElements()
    {
    }
}
