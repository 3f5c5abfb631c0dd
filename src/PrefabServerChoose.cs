/*
 * One server list entry that shows the server's name and a condition icon. Clicking it closes the
 * server list and switches to that server.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabServerChoose : MonoBehaviour
{
    public Text textServerName;
    public Image imageServerCondition;
    private Server serverInfo;

    public void Init(Server serverInfo)
    {
        this.serverInfo = serverInfo;

        textServerName.text = serverInfo.name;

        // The condition value indexes the sprite array, so the array must hold an entry for each
        // value.
        imageServerCondition.sprite = LoginController.Instance.arrSpriteServerCondition[(int)serverInfo.conditon];
    }

    public void OnClickChoose()
    {
        LoginController.Instance.OnClickOpenOrCloseChangeServer(false);
        LoginController.Instance.SwitchServer(serverInfo);
    }
}
