using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GF;
using GF.Battle;

/// <summary>
/// Expedition result panel: each setter writes the reward value and then plays its tween.
/// </summary>
public class CommonExpeditionSettlementController : MonoBehaviour,  IPointerClickHandler
{
    ///////////////////////////////奖励//////////////////
    /// <summary>
    /// RFU数量
    /// </summary>
    public Text textMPNum;

    /// <summary>
    /// RFU播放参数
    /// </summary>
    public TweenNumber tweenMPNum;

    /// <summary>
    /// 食物数量
    /// </summary>
    public Text textFoodNum;

    /// <summary>
    /// 食物播放参数
    /// </summary>
    public TweenNumber tweenFoodNum;

    /// <summary>
    /// 弹药数量
    /// </summary>
    public Text textAmmoNum; 
    
    /// <summary>
    /// 弹药播放参数
    /// </summary>
    public TweenNumber tweenAmmoNum;
    
    /// <summary>
    /// 零件数量
    /// </summary>
    public Text textPartNum; 

    /// <summary>
    /// 物件数量播放参数
    /// </summary>
    public TweenNumber tweenPartNum;

    /// <summary>
    /// 物件图片
    /// </summary>
    public Image imageItem;

    /// <summary>
    /// 离主角小图标
    /// </summary>
    public Transform picLeader;

    /// <summary>
    /// 图标位移
    /// </summary>
    public TweenPosition tweenPicPos;

    /// <summary>
    /// 图标出现
    /// </summary>
    public TweenFade tweenPicFade;

    #region Event Handler

    /// <summary>
    /// Public field not read by this class.
    /// </summary>
    public Gun getGun;
    /// <summary>
    /// 设置主角立绘与图像
    /// </summary>
    /// <param name="gun"></param>
    public void SetLeaderPic(Gun gun)
    {
        // Leader art is loaded under picLeader with the gun's current skin, then the slide and
        // fade tweens start together.
        GunInfo info = gun.info;

        //主界面上枪的图像
        CommonController.LoadBigPic(gun, picLeader, gun.currentSkinId , null);
        
        tweenPicPos.Play();
        tweenPicFade.Play();
    }

    /// <summary>
    /// 设置MP的值
    /// </summary>
    /// <param name="num"></param>
    public void SetMpValue(int num)
    {
        // The text is written before Play, so the tween works on the new value.
        textMPNum.text = num.ToString();
        tweenMPNum.Play();
    }

    /// <summary>
    /// 设置食物的值
    /// </summary>
    /// <param name="num"></param>
    public void SetFoodValue(int num)
    {
        textFoodNum.text = num.ToString();
        tweenFoodNum.Play();
    }

    /// <summary>
    /// 设置弹药的值
    /// </summary>
    /// <param name="num"></param>
    public void SetAmmoValue(int num)
    {
        textAmmoNum.text = num.ToString();
        tweenAmmoNum.Play();
    }

    /// <summary>
    /// 设置零件数值
    /// </summary>
    /// <param name="num"></param>
    public void SetPartValue(int num)
    {
        textPartNum.text = num.ToString();
        tweenPartNum.Play();

    }

    /// <summary>
    /// 设置物品图片
    /// </summary>
    /// <param name="itemsprite"></param>
    public void SetItemImage(Sprite itemsprite)
    {
        imageItem.sprite = itemsprite;
    }

    /// <summary>
    /// 通过指针单机
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
    }
    #endregion
}
