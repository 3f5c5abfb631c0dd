// The scenes Reinforcement and Research, and the inspector values of the prefabs their screens make (sprite lists).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The repair bay: its top bar, the character list (behind the screen until a slot asks for it) and the screen.
    static void Scene_Reinforcement()
    {
        GameObject canvas = Canvas();
        Parts.Child(canvas, "Top").AddComponent<ReinforcementTopController>();
        Parts.CharacterList(canvas);
        Root("Reinforcement", typeof(ReinforcementController));
        Parts.CharacterLabelArt(Parts.Prefab<ReinforcementLabelController>("UGUIPrefabs/Reinforcement/ReinforcementCharacterLabel"));
    }

    // Research: its top bar, the screen with its three tabs, the skill training panel (slots, the skill choice, the
    // character list, hidden until a slot asks for it); the enhancement and calibration panels come from prefabs.
    static void Scene_Research()
    {
        GameObject canvas = Canvas();
        Parts.Child(canvas, "Top").AddComponent<CommonTopController>();
        GameObject research = Root("Research", typeof(ResearchController)).gameObject;
        GameObject main = Parts.Child(research, "Main");
        ResearchSkillTrainingController training = Parts.Child(main, "SkillTrainingMain").AddComponent<ResearchSkillTrainingController>();
        training.prefabsResearchUnlockSlot = Resources.Load<GameObject>("UGUIPrefabs/Research/ResearchUnlockSlot");
        GameObject choose = Parts.Child(training.gameObject, "SkillChoosePanel");
        ResearchSkillChoosePanle panel = choose.AddComponent<ResearchSkillChoosePanle>();
        panel.arrSpriteCoinType = Parts.Sprites("CoinType", 3);
        panel.arrBackgroundSprite = Parts.Sprites("SkillBackground", 2);
        choose.SetActive(false);
        Parts.CharacterList(training.gameObject).gameObject.SetActive(false);
        // The canvas holds no equipment list in view (an inactive one is not found), so the panels make theirs from its prefab.
        Parts.Child(canvas, "EquipmentList").SetActive(false);
        Parts.EquipmentPrefabs();
    }
}

// The parts of the two scenes and the settings of their prefabs (this file's own helpers).
file static class Parts
{
    // The prefabs of the enhancement and calibration panels and of the equipment list they open.
    public static void EquipmentPrefabs()
    {
        CommonEquipmentListController list = Prefab<CommonEquipmentListController>("UGUIPrefabs/Common/EquipmentList");
        list.GetComponent<ScrollRect>().content = (RectTransform)list.transformItems;
        // The rows start after the list's first two children (CreateList orders them from sibling 2).
        list.transformItems.Find("Head0");
        list.transformItems.Find("Head1");
        list.imageYes.sprite = Resources.Load<Sprite>("选项_否");
        list.spriteYesOrNo = Resources.Load<Sprite>("选项_是");
        CommonEquipmentListLabelController label = Prefab<CommonEquipmentListLabelController>("UGUIPrefabs/Common/EquipmentListLabel");
        label.arrImageType = Sprites("EquipType", 14);
        label.arrImageRankBackground = Sprites("EquipRank", 4);
        label.parentController = None(label.parentController);
        label.textLevel.transform.SetParent(label.transform.Find("LevelFrame"), false);
        CommonEquipmentListLabelHolderController holder = Prefab<CommonEquipmentListLabelHolderController>("UGUIPrefabs/Common/EquipmentListLabelHolder");
        holder.currentLabel = None(holder.currentLabel);
        holder.parentController = None(holder.parentController);

        ResearchEquipmentStrengthenController strengthen = Prefab<ResearchEquipmentStrengthenController>("UGUIPrefabs/Research/EquipStrengthen");
        strengthen.currentLabel = None(strengthen.currentLabel);
        strengthen.equipmentListController = None(strengthen.equipmentListController);
        FactorySmallEquipItemController item = Prefab<FactorySmallEquipItemController>("UGUIPrefabs/Factory/SmallEquipItem");
        item.arrSpriteType = Sprites("EquipType", 14);
        item.arrSpriteNumber = Sprites("Number", 4);
        item.retireController = None(item.retireController);
        item.arrGoRank = new GameObject[6];
        for (int i = 0; i < 6; i++) item.arrGoRank[i] = item.transform.Find("Rank" + i).gameObject;
        if (strengthen.prefabEquipItem != item.gameObject) Object.DestroyImmediate(strengthen.prefabEquipItem);
        strengthen.prefabEquipItem = item.gameObject;

        ResearchEquipmentCalibrationController calibration = Prefab<ResearchEquipmentCalibrationController>("UGUIPrefabs/Research/EquipCalibration");
        calibration.currentLabel = None(calibration.currentLabel);
        calibration.equipmentListController = None(calibration.equipmentListController);
        Prefab<CommonEquipmentPropertyBarController>("UGUIPrefabs/Research/EquipPropertyBar").equipBounsSpitres = Sprites("EquipBonus", 15);
    }

    // The character list as the scenes hold it: its sprites, and its scroll view's content, whose moves refresh the labels.
    public static CommonCharacterListController CharacterList(GameObject parent)
    {
        GameObject go = Child(parent, "CharacterList");
        CommonCharacterListController list = go.AddComponent<CommonCharacterListController>();
        list.arrSpriteFilterIcon = Sprites("FilterIcon", 9);
        list.transformItems = Child(go, "transformItems").transform;
        // The rows start after the list's first child (CreateList orders them from sibling 1).
        Child(list.transformItems.gameObject, "Head");
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)list.transformItems;
        scroll.onValueChanged.AddListener(v => list.OnListMove());
        // A holder lends a label from the list's pool; the list sets both their parents.
        CommonCharacterListLabelControler label = Prefab<CommonCharacterListLabelControler>("UGUIPrefabs/Common/CharacterListLabel");
        CharacterLabelArt(label);
        label.arrSpriteStatus = Sprites("GunStatus", 6);
        label.arrSpriteTeam = Sprites("Team", 8);
        label.arrSpriteTeamLeader = Sprites("TeamLeader", 8);
        label.parentController = None(label.parentController);
        CommonCharacterListLabelHolderController holder = Prefab<CommonCharacterListLabelHolderController>("UGUIPrefabs/Common/CharacterListLabelHolder");
        holder.currentLabel = None(holder.currentLabel);
        holder.parentController = None(holder.parentController);
        return list;
    }

    public static void CharacterLabelArt(CommonCharacterLabelControler label)
    {
        label.arrSpriteType = Sprites("GunType", 8);
        label.arrSpriteHighRankFrame = Sprites("HighRankFrame", 3);
        label.arrSpriteNumber = Sprites("Number", 4);
    }

    // The component of a prefab (a placeholder of the missing art), to set its inspector values before copies are made.
    public static T Prefab<T>(string path) where T : Component
    {
        return ((GameObject)ResManager.GetObjectByPath(path)).GetComponent<T>();
    }

    // A reference the prefab leaves empty (the code sets it): the placeholder that stood for it goes.
    public static T None<T>(T placeholder) where T : Component
    {
        if (placeholder) Object.DestroyImmediate(placeholder.gameObject);
        return null;
    }

    public static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Resources.Load<Sprite>(name + i);
        return sprites;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
