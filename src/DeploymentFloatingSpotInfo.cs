using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating line over a map spot ("will be surrounded next turn", "taken by the enemy"...). The
/// spot places it under DeploymentUIController.holderSpotInfo and moves it with the map.
/// </summary>
public class DeploymentFloatingSpotInfo : MonoBehaviour
{
    private Text text;

    private Text TextInfo
    {
        get
        {
            if (text == null)
            {
                text = transform.Find("Text").GetComponent<Text>();
            }
            return text;
        }
    }

    /// <summary>
    /// The text takes the colour of the side it speaks of: blue for the player, red for the
    /// enemy, as the spots themselves are coloured.
    /// </summary>
    public void SetText(Belong belong, string message)
    {
        TextInfo.text = message;
        TextInfo.color = belong == Belong.friendly ? ColorData.blue : Color.red;
    }
}
