/*
 * Plays the battle-start banner. LoadPic fills up to five portrait slots and plays the intro
 * tweens. After 1.5 s Close1 replays every tween with false as its first argument, and 0.6 s after
 * that Close2 hides the object.
 */
using UnityEngine;
using UnityEngine.Events;
using GF.Battle;

public class BattleStartController : MonoBehaviour 
{
    public Transform[] picHolderList;
    public Gun newGun;
    public TweenPosition tweenLine2;
    public TweenPosition tweenLine3;
    public TweenPosition tweenTextU;
    public TweenPosition tweenTextD;
    public TweenScale tweenBG;
    public TweenScale tweenLine1;
    public TweenFade[] tweenPicFadeList;
    public TweenPosition[] tweenPicPositionList;
    
    public void LoadPic(Gun[] gunlist)
    {
        // All five slot tweens run even when fewer guns are given; slots beyond gunlist.Length
        // animate with no portrait, and the five-entry picHolderList and tween arrays must exist.
        for(int i = 0;i<5;i++)
        {
            if(i<gunlist.Length)
            {
                CommonPicController pic = CommonController.LoadSmallPic(gunlist[i], picHolderList[i]);
                // Widens each small portrait by 20% horizontally.
                pic.transform.localScale = new Vector3(1.2f, 1, 1);
            }
            tweenPicFadeList[i].Play(true, true);
            tweenPicPositionList[i].Play(true, false);
        }
        tweenLine2.Play(true, false);
        tweenLine3.Play(true, false);
        tweenTextU.Play(true, false);
        tweenTextD.Play(true, false);
        tweenBG.Play(true, true);
        tweenLine1.Play(true, true);
        CommonController.Invoke(Close1, 1.5f, this);
    }
    private void Close1()
    {
        for (int i = 0; i < 5; i++)
        {
            tweenPicFadeList[i].Play(false, true);
            tweenPicPositionList[i].Play(false, false);
        }
        tweenLine2.Play(false, false);
        tweenLine3.Play(false, false);
        tweenTextU.Play(false, false);
        tweenTextD.Play(false, false);
        tweenBG.Play(false, true);
        tweenLine1.Play(false, true);
        CommonController.Invoke(Close2, 0.6f, this);
    }
    private void Close2()
    {
        gameObject.SetActive(false);
    }
}
