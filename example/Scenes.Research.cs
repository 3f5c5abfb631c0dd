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
    }

    // The character list of the two scenes: its rows start after its first child (CreateList orders them from sibling 1).
    static CommonCharacterListController ResearchCharacterList(GameObject parent)
    {
        CommonCharacterListController list = CharacterList(Child(parent, "CharacterList"));
        Child(list.transformItems.gameObject, "Head");
        return list;
    }

    // The repair bay's character card; the enhancement and calibration panels, whose equipment label and list the code
    // sets: the small equipment card the enhancement shows its food with, the bonus icons.
    static void Prefabs_Research()
    {
        EngineHost.RegisterPrefab("UGUIPrefabs/Reinforcement/ReinforcementCharacterLabel", go => CharacterLabelArt(go.AddComponent<ReinforcementLabelController>()));
        EngineHost.RegisterPrefab("UGUIPrefabs/Research/EquipStrengthen", go =>
        {
            ResearchEquipmentStrengthenController strengthen = go.AddComponent<ResearchEquipmentStrengthenController>();
            strengthen.prefabEquipItem = Prefab<FactorySmallEquipItemController>("UGUIPrefabs/Factory/SmallEquipItem").gameObject;
            EngineHost.KeepEmpty(strengthen, "currentLabel", "equipmentListController");
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/Research/EquipCalibration", go => EngineHost.KeepEmpty(go.AddComponent<ResearchEquipmentCalibrationController>(), "currentLabel", "equipmentListController"));
        EngineHost.RegisterPrefab("UGUIPrefabs/Research/EquipPropertyBar", go => go.AddComponent<CommonEquipmentPropertyBarController>().equipBounsSpitres = Sprites("EquipBonus", 15));
    }
}
