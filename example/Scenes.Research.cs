// The scenes Reinforcement and Research, and the inspector values of the prefabs their screens make (sprite lists).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The repair bay: its top bar, the character list (behind the screen until a slot asks for it) and the screen.
    static void Scene_Reinforcement()
    {
        GameObject canvas = Canvas();
        Child<ReinforcementTopController>(canvas, "Top");
        ResearchCharacterList(canvas);
        Root("Reinforcement", typeof(ReinforcementController));
        CharacterLabelArt(Prefab<ReinforcementLabelController>("UGUIPrefabs/Reinforcement/ReinforcementCharacterLabel"));
    }

    // Research: its top bar, the screen with its three tabs, the skill training panel (slots, the skill choice, the
    // character list, hidden until a slot asks for it); the enhancement and calibration panels come from prefabs.
    static void Scene_Research()
    {
        GameObject canvas = Canvas();
        Child<CommonTopController>(canvas, "Top");
        GameObject research = Root("Research", typeof(ResearchController)).gameObject;
        GameObject main = Child(research, "Main");
        ResearchSkillTrainingController training = Child<ResearchSkillTrainingController>(main, "SkillTrainingMain");
        training.prefabsResearchUnlockSlot = Resources.Load<GameObject>("UGUIPrefabs/Research/ResearchUnlockSlot");
        ResearchSkillChoosePanle panel = Child<ResearchSkillChoosePanle>(training.gameObject, "SkillChoosePanel");
        panel.arrSpriteCoinType = Sprites("CoinType", 3);
        panel.arrBackgroundSprite = Sprites("SkillBackground", 2);
        panel.gameObject.SetActive(false);
        ResearchCharacterList(training.gameObject).gameObject.SetActive(false);
        // The canvas holds no equipment list in view (an inactive one is not found), so the panels make theirs from its prefab.
        Child(canvas, "EquipmentList").SetActive(false);
        ResearchPanelPrefabs();
    }

    // The character list of the two scenes: its rows start after its first child (CreateList orders them from sibling 1).
    static CommonCharacterListController ResearchCharacterList(GameObject parent)
    {
        CommonCharacterListController list = CharacterList(Child(parent, "CharacterList"));
        Child(list.transformItems.gameObject, "Head");
        return list;
    }

    // The enhancement and calibration panels: the equipment card the enhancement shows its food with, the bonus icons.
    static void ResearchPanelPrefabs()
    {
        ResearchEquipmentStrengthenController strengthen = Prefab<ResearchEquipmentStrengthenController>("UGUIPrefabs/Research/EquipStrengthen");
        strengthen.currentLabel = Unset(strengthen.currentLabel);
        strengthen.equipmentListController = Unset(strengthen.equipmentListController);
        GameObject item = Prefab<FactorySmallEquipItemController>("UGUIPrefabs/Factory/SmallEquipItem").gameObject;
        if (strengthen.prefabEquipItem != item) Object.DestroyImmediate(strengthen.prefabEquipItem);
        strengthen.prefabEquipItem = item;

        ResearchEquipmentCalibrationController calibration = Prefab<ResearchEquipmentCalibrationController>("UGUIPrefabs/Research/EquipCalibration");
        calibration.currentLabel = Unset(calibration.currentLabel);
        calibration.equipmentListController = Unset(calibration.equipmentListController);
        Prefab<CommonEquipmentPropertyBarController>("UGUIPrefabs/Research/EquipPropertyBar").equipBounsSpitres = Sprites("EquipBonus", 15);
    }
}
