/*
 * Switches between the formation and reinforcement panels. Switching to formation reloads the five
 * character labels of the controller's current team from GameData.listGun, matching team and
 * location 1 to 5, and calls UpdateInfo without a slot index.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormationSelectionController : MonoBehaviour
{
    public GameObject objectFormation;
    public GameObject objectReinforcement;

    public FormationController formationController;

    /// <summary>
    /// Shows or hides this selector itself.
    /// </summary>
    void SwitchTopSelection(bool on)
    {
        gameObject.SetActive(on);
    }

    /// <summary>
    /// 设置增援战术切换职能
    /// </summary>
    /// <param name="button"></param>
    public void OnClick(string button)
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete_2);
        // Any button name other than the two cases does nothing beyond playing the click sound.
        switch (button)
        {
            case "Formation":
                objectFormation.SetActive(true);
                objectReinforcement.SetActive(false);
                for (int i = 0; i < 5; i++)
                {
                    formationController.arrCharacterLabel[i].gun = GameData.listGun.Find(g => g.teamId == formationController.currentSelectedTeam && g.location == i + 1);
                    formationController.arrCharacterLabel[i].UpdateInfo();
                }
                
                break;
            case "Reinforcement":
                objectFormation.SetActive(false);
                objectReinforcement.SetActive(true);
                break;
        }
    }
}
