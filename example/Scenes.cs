// The scenes of the start, as the engine's editor would have saved them: root objects, their components and inspector values.
// A scene S holds its canvas (the missing layout) and a root "S" with the component SController; a method Scene_S in this
// partial class builds a scene that holds more; a method Prefabs_<Area> registers the saved values of the missing prefabs
// that its scenes instantiate (EngineHost.RegisterPrefab).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly string[] Names =
    {
        "HotUpdate", "Login", "Home", "Tutorial", "Factory", "Formation", "StoreRoom", "Reinforcement", "Research",
        "MissionSelection", "SpecialOPS", "Deployment", "Battle", "Dorm", "Mall", "Mail", "Quests", "Carnival",
        "IllustratedBook", "RankingList", "Setting", "BattleMoni", "BattleRecord", "test", "LoadAssetTest", "MapEdit",
    };

    public static void Register()
    {
        foreach (string name in Names)
        {
            MethodInfo build = typeof(Scenes).GetMethod("Scene_" + name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            Type controller = typeof(GameData).Assembly.GetType(name + "Controller");
            EngineHost.RegisterScene(name, build != null ? (Action)Delegate.CreateDelegate(typeof(Action), build) : () =>
            {
                Canvas();
                if (controller != null) Root(name, controller);
            });
        }
        foreach (MethodInfo prefabs in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
        {
            if (prefabs.Name.StartsWith("Prefabs_")) prefabs.Invoke(null, null);
        }
    }

    static void Scene_HotUpdate()
    {
        Canvas();
        Keep<ConnectionController>("ConnectionSystem");
        Keep<CommonGuideController>("GuideSystem");
        Keep<StatisticsController>("StatisticsSystem");
        Keep<UIManager>("UIManager");
        HotUpdateController hot = (HotUpdateController)Root("HotUpdate", typeof(HotUpdateController));
        hot.clientVersion = "1";
        hot.ResGlobal = HotUpdateController.UsePath.UsePersistentDataPath;
    }

    static void Scene_Login()
    {
        Canvas();
        LoginController login = (LoginController)Root("Login", typeof(LoginController));
        login.arrSpriteServerCondition = new Sprite[4];
        for (int i = 0; i < 4; i++) login.arrSpriteServerCondition[i] = Resources.Load<Sprite>("ServerCondition" + i);
    }

    // The scene's canvas: the missing layout, tagged "Canvas" as the code finds it.
    static GameObject Canvas()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "Canvas";
        EngineHost.MarkLayout(canvas);
        return canvas;
    }

    static Component Root(string name, Type component)
    {
        GameObject go = new GameObject(name);
        EngineHost.MarkLayout(go);
        return go.AddComponent(component);
    }

    // A part of the scene's layout under parent.
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        EngineHost.MarkLayout(go);
        return go;
    }

    // The same, holding the component T.
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    // The part of a layout or prefab at the path, as saved in it (the missing layout makes it).
    static GameObject Part(GameObject go, string path)
    {
        return go.transform.Find(path).gameObject;
    }

    // The component T of the part at the path (the missing layout makes it and adds T).
    static T Part<T>(GameObject go, string path) where T : Component
    {
        return Part(go, path).GetComponent<T>();
    }

    // The parts NAME1 .. NAMEn of a layout.
    static GameObject[] Parts(GameObject go, string name, int count)
    {
        GameObject[] parts = new GameObject[count];
        for (int i = 0; i < count; i++) parts[i] = Part(go, name + (i + 1));
        return parts;
    }

    // The component of a prefab loaded as the game loads it, to set its inspector values before copies are made.
    static T Prefab<T>(string path) where T : Component
    {
        return ((GameObject)ResManager.GetObjectByPath(path)).GetComponent<T>();
    }

    // A reference the game sets at run time, empty in the saved prefab: the blank stand-in made for it goes (null, to set).
    static T Unset<T>(T c) where T : Component
    {
        if (c) UnityEngine.Object.DestroyImmediate(c.gameObject);
        return null;
    }

    // A list of labels (CommonListController) on go, made from the label prefab at labelPath; on a prefab, the blank
    // stand-in wired for the label goes.
    static CommonListController LabelList(GameObject go, string labelPath)
    {
        CommonListController list = go.GetComponent<CommonListController>();
        GameObject label = (GameObject)Resources.Load(labelPath);
        if (list.childPrefab && list.childPrefab != label) UnityEngine.Object.DestroyImmediate(list.childPrefab);
        list.labelPath = labelPath;
        list.childPrefab = label;
        return list;
    }

    // A saved list of sprites (blank art).
    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Resources.Load<Sprite>(name + i);
        return sprites;
    }

    // The main camera, a part of the layout (the code finds effects under it), which lists check their rows against.
    static GameObject Camera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        EngineHost.MarkLayout(camera);
        camera.AddComponent<Camera>();
        return camera;
    }

    // The character list (CommonCharacterListController) on go: the holder of its rows (items), its filter icons, and its
    // scroll view, whose moves bring the rows into view.
    static CommonCharacterListController CharacterList(GameObject go, string items = "transformItems")
    {
        CommonCharacterListController list = go.GetComponent<CommonCharacterListController>();
        list.transformItems = Part(go, items).transform;
        list.arrSpriteFilterIcon = Sprites("FilterIcon", 9);
        ScrollRect scroll = go.GetComponent<ScrollRect>();
        scroll.content = (RectTransform)list.transformItems;
        scroll.onValueChanged.AddPersistentListener(list, "OnListMove");
        return list;
    }

    // The equipment list (CommonEquipmentListController) on go: the same, with its sort and filter icons.
    static CommonEquipmentListController EquipmentList(GameObject go, string items = "transformItems")
    {
        CommonEquipmentListController list = go.GetComponent<CommonEquipmentListController>();
        list.transformItems = Part(go, items).transform;
        list.arrSpriteOrderIcon = Sprites("OrderIcon", 6);
        list.arrSpriteFilterIcon = Sprites("EquipFilterIcon", 15);
        list.arrGoCategory = new GameObject[0];
        ScrollRect scroll = go.GetComponent<ScrollRect>();
        scroll.content = (RectTransform)list.transformItems;
        scroll.onValueChanged.AddPersistentListener(list, "OnListMove");
        return list;
    }

    // A character card's sprites: the dummy-link badges 2-5, the frames of ranks 4-6, one icon per gun type.
    static void CharacterLabelArt(CommonCharacterLabelControler label)
    {
        label.arrSpriteType = Sprites("GunType", 8);
        label.arrSpriteHighRankFrame = Sprites("HighRankFrame", 3);
        label.arrSpriteNumber = Sprites("Number", 4);
    }

    // The saved values of the prefabs several screens make, set as each is made (EngineHost.RegisterPrefab): the rows of
    // the character and equipment lists and those lists themselves, the small equipment card, the item icon, a story's
    // portrait, the light loader. The references they keep empty, the code sets.
    static void Prefabs_Shared()
    {
        foreach (string path in new[] { "UGUIPrefabs/Common/CharacterListLabel", "UGUIPrefabs/Common/CharacterListLabelEmpty" })
        {
            EngineHost.RegisterPrefab(path, go =>
            {
                CommonCharacterListLabelControler label = go.AddComponent<CommonCharacterListLabelControler>();
                CharacterLabelArt(label);
                label.arrSpriteStatus = Sprites("GunStatus", 6);
                label.arrSpriteTeam = Sprites("Team", 8);
                label.arrSpriteTeamLeader = Sprites("TeamLeader", 8);
                EngineHost.KeepEmpty(label, "parentController");
            });
        }
        // A holder lends a label from its list's pool (the list sets both); a tap on it picks its character.
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/CharacterListLabelHolder", go =>
        {
            CommonCharacterListLabelHolderController holder = go.AddComponent<CommonCharacterListLabelHolderController>();
            go.GetComponent<Button>().onClick.AddPersistentListener(holder, "OnClick");
            EngineHost.KeepEmpty(holder, "parentController", "currentLabel");
        });
        foreach (string path in new[] { "UGUIPrefabs/Common/EquipmentListLabel", "UGUIPrefabs/Common/EquipmentListLabelEmpty" })
        {
            EngineHost.RegisterPrefab(path, go =>
            {
                CommonEquipmentListLabelController label = go.AddComponent<CommonEquipmentListLabelController>();
                label.arrImageType = Sprites("EquipType", 14);
                label.arrImageRankBackground = Sprites("EquipRank", 5);
                // The enhancement level's text sits in its frame, which the label hides at level 0.
                label.textLevel = Part(go, "LevelFrame/textLevel").AddComponent<Text>();
                go.GetComponent<Button>().onClick.AddPersistentListener(label, "OnPointerClick");
                EngineHost.KeepEmpty(label, "parentController");
            });
        }
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/EquipmentListLabelHolder", go =>
        {
            CommonEquipmentListLabelHolderController holder = go.AddComponent<CommonEquipmentListLabelHolderController>();
            go.GetComponent<Button>().onClick.AddPersistentListener(holder, "OnClick");
            EngineHost.KeepEmpty(holder, "parentController", "currentLabel");
        });
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/CharacterList", go => CharacterList(go));
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/EquipmentList", go =>
        {
            CommonEquipmentListController list = EquipmentList(go);
            // The rows start after the list's first two children (CreateList orders them from sibling 2).
            Child(list.transformItems.gameObject, "Head0");
            Child(list.transformItems.gameObject, "Head1");
            list.imageYes = Part(go, "imageYes").AddComponent<Image>();
            list.imageYes.sprite = Resources.Load<Sprite>("选项_否");
            list.spriteYesOrNo = Resources.Load<Sprite>("选项_是");
            EngineHost.KeepEmpty(list, "emptyLabelController");
        });
        // The small equipment card: its rank marks are off until Init lights as many as the rank.
        EngineHost.RegisterPrefab("SmallEquipItem", go =>
        {
            FactorySmallEquipItemController item = go.AddComponent<FactorySmallEquipItemController>();
            item.arrSpriteType = Sprites("EquipType", 14);
            item.arrSpriteNumber = Sprites("Number", 4);
            item.arrGoRank = Parts(go, "Rank", 6);
            foreach (GameObject rank in item.arrGoRank) rank.SetActive(false);
            EngineHost.KeepEmpty(item, "retireController");
        });
        // An echelon's label: three pictures (normal, selected, locked).
        EngineHost.RegisterPrefab("UGUIPrefabs/Common/TeamLabel", go => go.AddComponent<CommonTeamLabelController>().arrSprite = Sprites("TeamLabel", 3));
        // A new character's popup shows its rank stars.
        EngineHost.RegisterPrefab("GetNewGun", go =>
        {
            CommonGetNewGunController newGun = go.AddComponent<CommonGetNewGunController>();
            newGun.spriteStar = new Image[5];
            for (int i = 0; i < 5; i++) newGun.spriteStar[i] = Part<Image>(go, "Star" + (i + 1));
        });
        // An item's icon: one background per rank.
        EngineHost.RegisterPrefab("IconTemplate", go => go.AddComponent<CommonIconController>().spriteRankBG = new Sprite[7]);
        // A story's portrait is saved shown nowhere yet: no name, id or place.
        EngineHost.RegisterPrefab("UGUIPrefabs/AVG/PicController", go =>
        {
            AVGPicController portrait = go.AddComponent<AVGPicController>();
            portrait.picName = portrait.picId = portrait.picPosition = string.Empty;
        });
        // The light loader (under the scene's canvas): its closing animation starts the load as it ends.
        EngineHost.RegisterPrefab("GotoScene", go =>
        {
            go.AddComponent<CommonLoadController>().animator = ClipAnimator(go, ("Close", 0.1f, "StartLoading", 0, null));
            go.AddComponent<DefaultState>();
        });
    }

    // An Animator on go whose states each call one function (with its int argument) at a time of their clip; a state with a
    // next state moves on to it at the trigger "PlayNext".
    static Animator ClipAnimator(GameObject go, params (string state, float time, string function, int arg, string next)[] states)
    {
        Animator animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.animationClips = new AnimationClip[states.Length];
        for (int i = 0; i < states.Length; i++)
        {
            controller.animationClips[i] = new AnimationClip { name = states[i].state };
            if (states[i].function != null)
            {
                controller.animationClips[i].AddEvent(new AnimationEvent { time = states[i].time, functionName = states[i].function, intParameter = states[i].arg });
            }
            if (states[i].next != null) controller.AddTransition(states[i].state, "PlayNext", states[i].next);
        }
        animator.runtimeAnimatorController = controller;
        return animator;
    }

    // The engine's part for an animator's default state (here its first clip's): it plays as the object is enabled.
    sealed class DefaultState : MonoBehaviour
    {
        void OnEnable()
        {
            Animator animator = GetComponent<Animator>();
            animator.Play(animator.runtimeAnimatorController.animationClips[0].name);
        }
    }

    // The systems that live on through scene loads (each keeps itself with DontDestroyOnLoad): made once.
    static void Keep<T>(string name) where T : Component
    {
        if (GameObject.Find(name) == null) Root(name, typeof(T));
    }
}
