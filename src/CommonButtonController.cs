/*
 * Provides button handlers: locking a button, playing a UI sound by index, changing scene and
 * loading a sprite. GotoScene ignores clicks while ConnectionController has a request open or
 * queued. From the Deployment scene it picks the destination by mission type instead of using the
 * button argument.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 控制通用按钮的跳转，按钮样式控制等逻辑
/// </summary>
public class CommonButtonController : MonoBehaviour {

    public Sprite spriteLocked;

    /// <summary>
    /// 锁定按钮
    /// </summary>
    public virtual void SetLock() 
    {
        // Disabling the Button component stops clicks, while the Image stays visible with the
        // locked sprite.
        GetComponent<Button>().enabled = false;
        GetComponent<Image>().sprite = spriteLocked;
    }

    /// <summary>
    /// 播放UI音效
    /// </summary>
    /// <param name="clip"></param>
    public void PlayUISound(int clip)
    {
        // The integer must match an AudioUI member; AudioUI.NONE and switched-off effects play
        // nothing.
        CommonAudioController.PlayUI((AudioUI)clip);
    }

    public void GotoScene(string button)
    {
        if (ConnectionController.existsRequest || ConnectionController.queueRequest.Count > 0)
        {
            return;
        }

        if(Application.loadedLevelName == "Deployment")//战斗前 跳转不同界面
        {
            if (GameData.currentSelectedMissionInfo.missionType == MissionType.Activity)
            {
                CommonController.GotoScene("SpecialOPS");
            }
            else
            {
                CommonController.GotoScene("MissionSelection");
            }
        }
        else
        {
            CommonController.GotoScene(button);
        }
    }
    public void AutoloadImage()
    {
        // Passes itself as the third argument; when the sprite comes back null, the image is left
        // unchanged.
        Sprite image = ResManager.GetAtlasClipsByPath4WebPlayer("Home/Event/每日签到", ".png", AutoloadImage) as Sprite;
        if (image == null)
        {
            return;
        }
        gameObject.GetComponent<Image>().sprite = image;
    }

    void Start()
    {
    }
}
