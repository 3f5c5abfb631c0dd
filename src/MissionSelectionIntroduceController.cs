/*
 * Fills the chapter introduction panel on the mission selection screen. Awake parses a
 * pipe-separated chapter config text into a table keyed first by chapter id and then by
 * mission-type name. UpdateInfo reads that table for the selected campaign and loads the chapter's
 * title and background images. For the normal, emergency and night types it shows one of three
 * panels, sets its outline colours, and locks the urgency and night buttons when their counts are
 * zero. Awake must have built the table before UpdateInfo runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MissionSelectionIntroduceController : MonoBehaviour
{

	
    /// <summary>
    /// Outline colour for the title and text on the normal panel.
    /// </summary>
    public Color outlineColor1 = new Color(1, 1, 1);

    /// <summary>
    /// Outline colour shared by the emergency and night panels.
    /// </summary>
    public Color outlineColor2 = new Color(0.5f, 0.5f, 0.5f);


    public GameObject normal;

    public GameObject urgency;

    public GameObject night;
     
    /// <summary>
    /// Chapter id → (mission-type name → description). Inner keys must match MissionType.ToString()
    /// exactly, because UpdateInfo looks them up that way.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> order_Type_Discrible;

    private void Awake()
    {
        // Skips reloading when the table is already built. If the config asset is missing, the
        // table stays null.
        if (order_Type_Discrible == null)
        {
            TextAsset text_cq = ResManager.GetObjectByPath("ProfilesConfig/ChapterConfig", ".txt") as TextAsset;
			if (text_cq == null)
			{
				return;
			}
            order_Type_Discrible = new Dictionary<int, Dictionary<string, string>>();

            // Lines that start with "//" or are exactly empty are skipped. The emptiness test runs
            // before Trim, so a line holding only whitespace or a carriage return reaches the
            // parse below and is dropped by the catch.
            string[] temp1 = text_cq.text.Split('\n');

            for (int i = 0; i < temp1.Length; i++)
            {
                if (temp1[i].StartsWith("//"))
                {
                    continue;
                }

                if (temp1[i] == string.Empty)
                {
                    continue;
                }

                // 切割后,放到一个数组中
                string[] temp2 = temp1[i].Trim().Split('|');


                // temp_id
                try
                {
                    // Expects id|typeName|description; for example "3|normal|Some text" stores
                    // table[3]["normal"] = "Some text". A non-numeric id or fewer than three
                    // fields throws, and the empty catch skips the line. Fields after the third
                    // are ignored.
                    int temp_id_int = int.Parse(temp2[0]);
                    if (!order_Type_Discrible.ContainsKey(temp_id_int))
                    {
                        order_Type_Discrible.Add(temp_id_int, new Dictionary<string, string>());
                        order_Type_Discrible[temp_id_int].Add(temp2[1], temp2[2]);
                    }
                    else
                    {
                        // The first description for an id/type pair wins; later duplicates are
                        // ignored.
                        if (!order_Type_Discrible[temp_id_int].ContainsKey(temp2[1]))
                        {
                           order_Type_Discrible[temp_id_int].Add(temp2[1], temp2[2]);
                        }
                    }
                }
                catch (System.Exception)
                {
                   
                }

            }
        }
    }

    /// <summary>
    /// Picks the panel by the selector's currentMissionType and the chapter by the static
    /// currentSelectedCampaignId. Types other than normal, Emergency and Night change nothing,
    /// though the sprites are still created. A chapter id or type name absent from the table throws
    /// KeyNotFoundException.
    /// </summary>
    public void UpdateInfo(MissionSelectionController missionSelectionController, int urgencyAmount, int missionNightAmount)
    {
        NDebug.Log("当前章节紧急数量" + urgencyAmount + "夜战数量" + missionNightAmount, string.Empty);
        int t = MissionSelectionController.currentSelectedCampaignId;
        // The title image is Pics/Title/chapter{t} and the background is chapter{t}_base. Both
        // sprites cover the whole texture with a bottom-left pivot.
        Texture2D tex = ResManager.GetObjectByPath("Pics/Title/chapter" + t, ".png") as Texture2D;
        Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0f, 0f));
        Texture2D tex2 = ResManager.GetObjectByPath("Pics/Title/chapter" + t + "_base", ".png") as Texture2D;
        Sprite sprite2 = Sprite.Create(tex2, new Rect(0f, 0f, tex2.width, tex2.height), new Vector2(0f, 0f));
        if (missionSelectionController.currentMissionType == MissionType.normal)
        {
            normal.SetActive(true);
            urgency.SetActive(false);
            night.SetActive(false);
            string tempText = order_Type_Discrible[t][missionSelectionController.currentMissionType.ToString()];
            normal.transform.Find("Background").GetComponent<Image>().sprite = sprite2;
            normal.transform.Find("Title").GetComponent<Image>().sprite = sprite;
            normal.transform.Find("Title").GetComponent<Outline>().effectColor = outlineColor1;
            normal.transform.Find("Text").GetComponent<Text>().text = tempText;
            normal.transform.Find("Text").GetComponent<Outline>().effectColor = outlineColor1;
            // A zero count shows the Locked overlay and disables the button. For example,
            // urgencyAmount 0 turns Locked on and ChooseUrgency off, while urgencyAmount 2 turns
            // Locked off and the button on.
            normal.transform.Find("ChooseUrgency/Locked").gameObject.SetActive(urgencyAmount == 0 ? true : false);
            normal.transform.Find("ChooseUrgency").GetComponent<Button>().enabled = urgencyAmount == 0 ? false : true;
            normal.transform.Find("ChooseNight/Locked").gameObject.SetActive(missionNightAmount == 0 ? true : false);
            normal.transform.Find("ChooseNight").GetComponent<Button>().enabled = missionNightAmount == 0 ? false : true;
        }
        else if (missionSelectionController.currentMissionType == MissionType.Emergency)
        {
            normal.SetActive(false);
            urgency.SetActive(true);
            night.SetActive(false);
            string tempText = order_Type_Discrible[t][missionSelectionController.currentMissionType.ToString()];
            urgency.transform.Find("Background").GetComponent<Image>().sprite = sprite2;
            urgency.transform.Find("Title").GetComponent<Image>().sprite = sprite;
            urgency.transform.Find("Title").GetComponent<Outline>().effectColor = outlineColor2;
            urgency.transform.Find("Text").GetComponent<Text>().text = tempText;
            urgency.transform.Find("Text").GetComponent<Outline>().effectColor = outlineColor2;
            // The emergency panel only gates the night button; the night panel below has no lock
            // buttons.
            urgency.transform.Find("ChooseNight/Locked").gameObject.SetActive(missionNightAmount == 0 ? true : false);
            urgency.transform.Find("ChooseNight").GetComponent<Button>().enabled = missionNightAmount == 0 ? false : true;
        }      
        else if (missionSelectionController.currentMissionType == MissionType.Night)
        {
            normal.SetActive(false);
            urgency.SetActive(false);
            night.SetActive(true);
            string tempText = order_Type_Discrible[t][missionSelectionController.currentMissionType.ToString()];
            night.transform.Find("Background").GetComponent<Image>().sprite = sprite2;
            night.transform.Find("Title").GetComponent<Image>().sprite = sprite;
            night.transform.Find("Title").GetComponent<Outline>().effectColor = outlineColor2;
            night.transform.Find("Text").GetComponent<Text>().text = tempText;
            night.transform.Find("Text").GetComponent<Outline>().effectColor = outlineColor2;
        }
    }

}
