/*
 * Static factory that builds UI objects from prefab assets. Each Create method loads a fixed path
 * through ResManager, instantiates it under a holder via InstantiateAllPrefab and takes the named
 * controller from the root; some then call Init or another setup method with the given data before
 * returning it. Every member is static, so callers use the type itself rather than an instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class Prefab : MonoBehaviour
{
    /// <summary>
    /// The generic parameter named Type hides System.Type in this method; the asset must load as a
    /// GameObject with a Type component on its root, since both the cast and GetComponent act on
    /// the root.
    /// </summary>
    public static Type InstantiateAllPrefab<Type>(string path, Transform holder) where Type : MonoBehaviour
    {
        Type script = ((GameObject)UnityEngine.Object.Instantiate(ResManager.GetObjectByPath(path, ".prefab", null))).GetComponent<Type>();
        // Passing false keeps the prefab's local position, rotation and scale instead of its world
        // placement, so the layout saved in the prefab holds under any holder.
        script.transform.SetParent(holder, false);
        return script;
    }

    public static BattleManualSkillController CreateBattleManualSkillController(int characterId, Transform holder)
    {
        // Init runs after parenting, so the controller's setup already finds itself under holder.
        BattleManualSkillController script = InstantiateAllPrefab<BattleManualSkillController>("UGUIPrefabs/Battle/CharacterSkillLabel", holder);
        script.Init(characterId);
        return script;
    }

    /// <summary>
    /// This overload uses a different prefab from the gun overload below and calls no Init on it.
    /// </summary>
    public static ReinforcementConfirmBoxController CreateReinforcementBox(Transform holder)
    {
        ReinforcementConfirmBoxController script = InstantiateAllPrefab<ReinforcementConfirmBoxController>("UGUIPrefabs/Reinforcement/NormalFixConfirmBox", holder);
        return script;
    }

    /// <summary>
    /// Here the Confirm box prefab is built and given the gun.
    /// </summary>
    public static ReinforcementConfirmBoxController CreateReinforcementBox(GF.Battle.Gun gun, Transform holder)
    {
        ReinforcementConfirmBoxController script = InstantiateAllPrefab<ReinforcementConfirmBoxController>("UGUIPrefabs/Reinforcement/Confirm box", holder);
        script.Init(gun);
        return script;
    }

    public static CommonCharacterLabelControler CreateCharacterLabel(Transform holder)
    {
        CommonCharacterLabelControler script = InstantiateAllPrefab<CommonCharacterLabelControler>("UGUIPrefabs/Common/TeamSelectionCharacterLabel", holder);
        return script;
    }

    /// <summary>
    /// internal limits this factory, like the two result factories, to its own assembly.
    /// </summary>
    internal static HomeTeamListBarController CreateHomeTeamListBarController(Transform holder)
    {
        HomeTeamListBarController script = InstantiateAllPrefab<HomeTeamListBarController>("UGUIPrefabs/Home/TeamInfoBar", holder);
        return script;
    }

    public static CommonTeamLabelController CreateTeamLabel(int id, bool isLock, Transform holder)
    {
        CommonTeamLabelController script = InstantiateAllPrefab<CommonTeamLabelController>("UGUIPrefabs/Common/TeamLabel", holder);
        // Init receives id + 1, so an index of 0 arrives as 1.
        script.Init(id + 1, isLock);
        return script;
    }

    /// <summary>
    /// The carnival factories pass their arguments to Init unchanged, apart from the reward item's
    /// prize lookup.
    /// </summary>
    public static CarnivalRewardProgressbarController CreateCarnivalRewardProgress(int id, int needsPoints, float fillAmount, Transform holder)
    {
        CarnivalRewardProgressbarController script = InstantiateAllPrefab<CarnivalRewardProgressbarController>("UGUIPrefabs/Carnival/CarnivaProgressBar", holder);
        script.Init(id, needsPoints, fillAmount);
        return script;
    }

    public static CarnivalRewardItemController CreateCarnivalRewardItem(KeyValuePair<int, int> keyValuePcakgeId, Mail mail, Transform holder)
    {
        CarnivalRewardItemController script = InstantiateAllPrefab<CarnivalRewardItemController>("UGUIPrefabs/Carnival/CarnivalRewardItem", holder);
        // The pair's value is a prize id looked up in GameData.listPrize while its key is kept, so
        // (5, 12) becomes (5, the prize with id 12).
        KeyValuePair<int, Package> package = new KeyValuePair<int, Package>(keyValuePcakgeId.Key, GameData.listPrize.GetDataById(keyValuePcakgeId.Value));
        script.Init(package, mail);
        return script;
    }

    public static CarnivalTaskController CreateCarnivalTask(CarnivalTaskInfo carnivalTaskInfo, Mail mail, Transform holder)
    {
        CarnivalTaskController script = InstantiateAllPrefab<CarnivalTaskController>("UGUIPrefabs/Carnival/CarnivalTask", holder);
        script.Init(carnivalTaskInfo, mail);
        return script;
    }

    public static CarnivalLabelController CreateCarnivalLabel(CarnivalLabelInfo carnivalLabel, Transform holder)
    {
        CarnivalLabelController script = InstantiateAllPrefab<CarnivalLabelController>("UGUIPrefabs/Carnival/CarnivalLabel", holder);
        script.Init(carnivalLabel);
        return script;
    }

    public static FurniturePerformanceRewardItemController CreateFurnitureRewardItem(GashaPrize prize, Transform holder)
    {
        FurniturePerformanceRewardItemController script = InstantiateAllPrefab<FurniturePerformanceRewardItemController>("UGUIPrefabs/Dorm/RewardItem", holder);
        script.Init(prize);
        return script;
    }

    public static MissionSelectionCampaignSelectButtonController CreateCampaignButton(int id, Transform holder, UnityAction<int> action, List<MissionSelectionCampaignSelectButtonController> listCampaignBar)
    {
        MissionSelectionCampaignSelectButtonController script = InstantiateAllPrefab<MissionSelectionCampaignSelectButtonController>("UGUIPrefabs/MissionSelection/CampaignLabel", holder);
        // listCampaignBar is passed as the same list object, not a copy, so Init can read or
        // change the caller's list.
        script.Init(id, action, listCampaignBar);
        return script;
    }

    public static IllustratedBookAVGLabelController CreateAVGLabel(MissionInfo misInfo, AVGPlayBackInfo avgInfo, Transform holder)
    {
        IllustratedBookAVGLabelController script = InstantiateAllPrefab<IllustratedBookAVGLabelController>("UGUIPrefabs/IllustratedBook/AVGLabel", holder);
        script.Init(misInfo, avgInfo);
        return script;
    }

    public static IllustratedBookCharacterListController CreateIllusCharacterListController(Transform holder)
    {
        IllustratedBookCharacterListController script = InstantiateAllPrefab<IllustratedBookCharacterListController>("UGUIPrefabs/IllustratedBook/CharacterList", holder);
        // Unlike the fu list and CG factories below, this one fills its list right after creating
        // it.
        script.CreateCharacterList();
        return script;
    }

    public static IllustratedBookFuListController CreateIllusFulistController(Transform holder)
    {
        IllustratedBookFuListController script = InstantiateAllPrefab<IllustratedBookFuListController>("UGUIPrefabs/IllustratedBook/FuClassList", holder);
        return script;
    }

    public static IllustratedBookCGPlayBackController CreateIllusCGController(Transform holder)
    {
        IllustratedBookCGPlayBackController script = InstantiateAllPrefab<IllustratedBookCGPlayBackController>("UGUIPrefabs/IllustratedBook/CGPlayBack", holder);
        return script;
    }

    public static IllustratedBookPlayAVGButtonController CreatePlayButton(Transform holder, int id, string script, AVGPlayBackInfo info)
    {
        // Named script1 because the string parameter already uses the name script.
        IllustratedBookPlayAVGButtonController script1 = InstantiateAllPrefab<IllustratedBookPlayAVGButtonController>("UGUIPrefabs/IllustratedBook/PlayButton", holder);
        script1.Init(id, script, info);
        return script1;
    }

    public static CommonCharacterListController CreateList(Transform holder, ListType type, GameObject goObject)
    {
        CommonCharacterListController script = InstantiateAllPrefab<CommonCharacterListController>("UGUIPrefabs/Common/CharacterList", holder);
        // The list content is built at once from type and goObject, as with the illustrated book
        // character list.
        script.CreateList(type, goObject);
        return script;
    }

    /// <summary>
    /// The strengthen and calibration factories return their controllers with no setup call.
    /// </summary>
    public static ResearchEquipmentStrengthenController CreateEquipmentStrengthen(Transform holder)
    {
        ResearchEquipmentStrengthenController script = InstantiateAllPrefab<ResearchEquipmentStrengthenController>("UGUIPrefabs/Research/EquipStrengthen", holder);
        return script;
    }

    public static ResearchEquipmentCalibrationController CreateEquipmentCalibration(Transform holder)
    {
        ResearchEquipmentCalibrationController script = InstantiateAllPrefab<ResearchEquipmentCalibrationController>("UGUIPrefabs/Research/EquipCalibration", holder);
        return script;
    }

    internal static BattleResultController CreateBattleResult(Transform holder)
    {
        BattleResultController script = InstantiateAllPrefab<BattleResultController>("UGUIPrefabs/Battle/Result", holder);
        // If the prefab is saved inactive, activating it here runs its Awake and OnEnable only
        // after it is under holder; the simulator result below does the same.
        script.gameObject.SetActive(true);
        return script;
    }

    internal static UISimulatorBattleResultController CreateSimulatorBattleResult(Transform holder)
    {
        UISimulatorBattleResultController script = InstantiateAllPrefab<UISimulatorBattleResultController>("UGUIPrefabs/Battle/SimulatorResult", holder);
        script.gameObject.SetActive(true);
        return script;
    }
}
