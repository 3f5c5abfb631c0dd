/*
 * Drives a settlement panel. Callers push resource totals into four number tweens, set the leader
 * picture, and choose the large or small win text. The static instance points at the live panel
 * from Awake until destruction or a click. A click anywhere on the panel destroys it, first
 * scheduling HomeController's CheckFixAndOperation to repeat every five seconds after one second
 * when a home screen instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using GF.Battle;

public class CommonOperationSettlementController : MonoBehaviour, IPointerClickHandler
{
    public static CommonOperationSettlementController instance;
    public Text textMPNum;
    public TweenNumber tweenMPNum;
    public Text textFoodNum;
    public TweenNumber tweenFoodNum;
    public Text textAmmoNum;
    public TweenNumber tweenAmmoNum;
    public Text textPartNum;
    public TweenNumber tweenPartNum;
    public Image imageItem;

    public Transform picLeader;
    public TweenPosition tweenPicPos;
    public TweenFade tweenPicFade;

    public Gun getGun;

    //胜利新官吧(大图)
    public GameObject Wintext;
    public GameObject WintextBig;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void SetIsBig(bool big)
    {
        WintextBig.SetActive(big);
        Wintext.SetActive(!big);
    }

    public void SetLeaderPic(Gun gun)
    {
        GunInfo leader = gun.info;
        // Loads the gun's large picture for its current skin under picLeader, then plays the slide
        // and fade tweens.
        CommonController.LoadBigPic(gun, picLeader, gun.currentSkinId);
        tweenPicPos.Play();
        tweenPicFade.Play();
    }

    public void SetMpValue(int num)
    {
        // Sets the tween target and replays the tween. The food, ammo and part setters follow the
        // same pattern.
        tweenMPNum.NumberTo = num;
        tweenMPNum.Play();
    }

    public void SetFoodValue(int num)
    {
        tweenFoodNum.NumberTo = num;
        tweenFoodNum.Play();
    }
    public void SetAmmoValue(int num)
    {
        tweenAmmoNum.NumberTo = num;
        tweenAmmoNum.Play();
    }
    public void SetPartValue(int num)
    {
        tweenPartNum.NumberTo = num;
        tweenPartNum.Play();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_tBaseUIInstance<HomeController>.Instance)
        {
            _tBaseUIInstance<HomeController>.Instance.InvokeRepeating("CheckFixAndOperation", 1F, 5F);
        }
        // Cleared before destruction, so other code sees no panel during the rest of this frame.
        instance = null;
        this.gameObject.Destroy();
    }
}
