/*
 * Represents one banner inside the event bar: Init stores its EventBannerInfo and loads its
 * picture asynchronously from "activity/" plus the picture name. A click is acted on only when it
 * is not part of a drag and the bar is not animating; it then opens the scene, shop, page or event
 * named by the banner type, passing the parsed extra value where one is given. Drag callbacks turn
 * each swipe into one NextBanner or PreviousBanner call on the bar.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HomeEventBarItemController : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler
{
    public EventBannerInfo info;
    private bool isTouchDown;

    public void Init(EventBannerInfo info)
    {
        this.info = info;
        // The Image is left unchanged when the loader returns a null sprite.
        CommonPictureFileController.instance.GetSprite("activity/" + info.pic, delegate(Sprite sprite)
        {
            if (sprite != null)
            {
                Image image = GetComponent<Image>();
                image.sprite = sprite;
            }
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Ignoring clicks during the bar's 0.5 s transition keeps a banner that is sliding away
        // from acting.
        if (eventData.dragging == false && HomeEventBarController.instance.isAnim == false)
        {
            switch (info.type)
            {
                case EventBannerType.EventCampaign:
                    CommonController.GotoScene("SpecialOPS");
                    break;
                case EventBannerType.Mall:
                    int mallTag;
                    // Extra must parse as an int: "12" opens tag 12, while empty or non-numeric
                    // text falls back to the fixed tag.
                    if (!string.IsNullOrEmpty(info.extra) && int.TryParse(info.extra, out mallTag))
                    {
                        MallController.JumpToMall(mallTag);
                    }
                    else
                    {
                        MallController.JumpToMall(4);
                    }
                    break;
                case EventBannerType.Battle:
                    int misid;
                    if (!string.IsNullOrEmpty(info.extra) && int.TryParse(info.extra, out misid))
                    { CommonController.GotoScene("MissionSelection", misid);
                    }
                    else
                    {
                        CommonController.GotoScene("MissionSelection");
                    }
                    break;
                case EventBannerType.Factory:
                    // Level 2 or lower shows the unlock message and returns before any scene
                    // change.
                    if(GameData.userInfo.level < 3){
                         CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_HOME.工厂需要指挥官等级解锁_40));
                         return;
                    }
                    int factoryId;
                    if (!string.IsNullOrEmpty(info.extra) && int.TryParse(info.extra, out factoryId))
                    {
                        CommonController.GotoScene("Factory", factoryId);
                    }
                    else
                    {
                        CommonController.GotoScene("Factory");
                    }
                    break;
                case EventBannerType.EventAttendance:
                    int activityid;
                    if (!string.IsNullOrEmpty(info.extra) && int.TryParse(info.extra, out activityid))
                    {
                        _tBaseUIInstance<HomeController>.Instance.OnClickEvent(activityid);
                    }
                    else
                    {
                        _tBaseUIInstance<HomeController>.Instance.OnClickEvent();
                    }
                    break;
                case EventBannerType.Website:
                    // Placeholders "<uid>" and "<server_id>" are replaced with the player's id and
                    // current world id before the page opens.
                    string url = info.extra;
                    if (url.Contains("<uid>"))
                    {
                        url = url.Replace("<uid>", ConnectionController.uid);
                    }
                    if (url.Contains("<server_id>"))
                    {
                        url = url.Replace("<server_id>", ConnectionController.currentServer.worldId);
                    }
                    HomeEventBarController.instance.OpenUrlWindow(url);
                    break;
                case EventBannerType.Dorm:
                    int dormId;
                    // As in the other cases, "5" jumps to dorm 5, and anything non-numeric opens
                    // the scene without an id.
                    if (!string.IsNullOrEmpty(info.extra) && int.TryParse(info.extra, out dormId))
                    {
                       CommonController.GotoScene("Dorm",dormId);
                    }
                    else
                    {
                        CommonController.GotoScene("Dorm");
                    }
                    break;
                case EventBannerType.Carnival:
                    CommonController.GotoScene("Carnival");
                    break;
                case EventBannerType.Research:
                    int researchId;
                    if (!string.IsNullOrEmpty(info.extra) && int.TryParse(info.extra, out researchId))
                    {
                        CommonController.GotoScene("Research", researchId);
                    }
                    else
                    {
                        CommonController.GotoScene("Research");
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Arms the swipe so only the first OnDrag event of this gesture changes the banner.
        isTouchDown = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isTouchDown == true)
        {
            // A rightward motion shows the previous banner; any other delta, including zero, shows
            // the next.
            if (eventData.delta.x > 0)
            {
                HomeEventBarController.instance.PreviousBanner();
            }
            else
            {
                HomeEventBarController.instance.NextBanner();
            }
            // Disarmed after one step so a long drag moves at most one banner.
            isTouchDown = false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isTouchDown = false;
    }
}
