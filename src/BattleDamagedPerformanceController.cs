/*
 * Plays a short cut-in of a damaged character on the main canvas. Init reparents the object, loads
 * the character's big picture into picHolder and starts the DamagedPerformance animation. Update
 * copies the color fields onto the picture every frame. DestroySelf may open the injured tutorial
 * before it removes the object.
 */
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class BattleDamagedPerformanceController : MonoBehaviour
{
    public Animator animator;
    public Transform picHolder;
    public CommonPicController currentPic;

    GF.Battle.BattleCharacterController character;
    public Color color = Color.white;
    public Color colorFlash;
    private BattleCharacterController m_character;

    public void Init(GF.Battle.BattleCharacterController character)
    {
        // worldPositionStays is false, so the prefab keeps its local layout under the canvas.
        transform.SetParent(CommonController.MainCanvas.transform,false);
        currentPic = CommonController.LoadBigPic(character.gun, picHolder, character.gun.currentSkinId);
        currentPic.name = "pic";
        this.character = character;
        animator.Play("DamagedPerformance");
    }

    /// <summary>
    /// Uses the character field that Init stores.
    /// </summary>
    public void InitCallbackHander()
    {
        Init(this.character);
    }
    void DestroySelf()
    {
        // The injured guide opens only when all of these hold: not in BattleMoniController mode,
        // no battle guide running, a non-simulation mission, the guide not yet done, and some
        // mission in listMission with campaign 1, sub 3. It then pauses the battle.
        if (null == BattleMoniController.instance)
        {
            if (!CommonGuideController.Instance.battleGuideStart)
            {
                if (null != GameData.missionAction && null != GameData.missionAction.missionInfo)
                {
                    if (GameData.missionAction.missionInfo.missionType != MissionType.simulation)
                    {
                        if (!CommonGuideController.Instance.CheckGuide(GuideType.isInjured))
                        {
                            if (GameData.listMission.Exists((m) => { return m.missionInfo.sub == 3 && m.missionInfo.campaign == 1; }))
                            {
                                CommonGuideController.Instance.battleGuideStart = true;
                                GuideImageGuideController.Open("UGUIPrefabs/Guide/ImageGuide");
                                GuideImageGuideController.Instance.Init(GuidePattern.Injured);
                                BattleUIPauseController.Instance.OnClickPause();
                            }
                        }
                    }
                }
            }
        }
        transform.SetParent(null);
        Destroy(gameObject);
    }

    void Update()
    {
        // Because of ExecuteInEditMode, this runs in the editor as well as in play mode.
        currentPic.imagePic.color = color;
        currentPic.imagePic.material.SetColor("_FlashColor", colorFlash);
    }

    public void Switch()
    {
        currentPic.SwitchDamaged(true, null);
    }
}
