/*
 * Holds references to a skill label's logo, texts and no-skill object; its two methods run no
 * code.
 */
using UnityEngine;
using UnityEngine.UI;

using GF.Battle;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class FormationSkillLabelController : MonoBehaviour
{
    public Image skillLogo;
    public Text skillNameChs;
    public Text skillNameEng;
    public Text skillLevel;
    public Text skillDesc;
    public GameObject noSkill;

    public void UpdateStatus()
    {
    }
    
    public void OnClicked()
    {
    }
}
