/*
 * Extends the common top bar so that each resource refresh also writes the player's gem count into
 * textGem.
 */
using UnityEngine;



using UnityEngine.UI;



public class MallTopController : CommonTopController

{

    public Text textGem;

    public override void RefreshResource()

    {

        base.RefreshResource();

        textGem.text = GameData.userInfo.gem.ToString();

    }

}
