/*
 * Fills a share card with "LV." plus the level and the player name from GameData.userInfo at init,
 * and shows or hides the QR image on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareContentController : _tBaseUIElement<ShareContentController>
{
    public ShareController.ShareType type;
    Text txLevel
    {
        get { return uiHolder.GetUIElement<Text>("imgUserInfoFrame/User/txLevel"); }
    }
    Text txName
    {
        get { return uiHolder.GetUIElement<Text>("imgUserInfoFrame/User/txName"); }
    }
    GameObject goQR
    {
        get { return uiHolder.GetUIElement<GameObject>("Images/QR"); }
    }
    protected override void InitUIElements()
    {
        txLevel.text = "LV." + GameData.userInfo.level;
        txName.text = GameData.userInfo.name;
    }

    public void ShowQR(bool show)
    {
        goQR.SetActive(show);
    }
}
