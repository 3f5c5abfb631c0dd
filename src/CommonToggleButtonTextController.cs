/*
 * Plays the UI select sound and colours every listed text with color[0] when checked or color[1]
 * when not, so color needs at least two entries.
 */
using UnityEngine;

public class CommonToggleButtonTextController : MonoBehaviour
{
	public UnityEngine.UI.Text[] arrText;
	public Color[] color;
	
	public void OnClick(bool isChecked)
	{
        CommonAudioController.PlayUI(AudioUI.UI_selete);
		if(isChecked)
		{
			foreach(var it in arrText)
			{
				it.color = color[0];
			}
		}
		else
		{
			foreach(var it in arrText)
			{
				it.color = color[1];
			}
		}
	}
}
