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
        "IllustratedBook", "RankingList", "Setting", "BattleMoni", "BattleRecord", "test",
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
        hot.ResGlobal = HotUpdateController.UsePath.UseResourcesPath;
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

    // A new child object under parent, as the editor saved it.
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // The part of a layout or prefab at the path, as saved in it (the missing layout makes it).
    static GameObject Part(GameObject go, string path)
    {
        return go.transform.Find(path).gameObject;
    }

    // The component of a prefab loaded as the game loads it, to set its inspector values before copies are made.
    static T Prefab<T>(string path) where T : Component
    {
        return ((GameObject)ResManager.GetObjectByPath(path)).GetComponent<T>();
    }

    // A reference the game sets at run time, empty in the saved prefab: the blank stand-in made for it goes.
    static void Unset(Component c)
    {
        if (c) UnityEngine.Object.DestroyImmediate(c.gameObject);
    }

    // A saved list of sprites (blank art).
    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Resources.Load<Sprite>(name + i);
        return sprites;
    }

    static void Camera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    // The character list (CommonCharacterListController) under a screen, with the label prefabs it makes its rows of:
    // its scroll view's moves refresh the labels.
    static CommonCharacterListController CharacterList(GameObject parent)
    {
        GameObject go = Child(parent, "CharacterList");
        CommonCharacterListController list = go.AddComponent<CommonCharacterListController>();
        list.arrSpriteFilterIcon = Sprites("FilterIcon", 9);
        list.transformItems = Child(go, "transformItems").transform;
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)list.transformItems;
        scroll.onValueChanged.AddListener(v => list.OnListMove());
        foreach (string path in new[] { "UGUIPrefabs/Common/CharacterListLabel", "UGUIPrefabs/Common/CharacterListLabelEmpty" })
        {
            CommonCharacterListLabelControler label = Prefab<CommonCharacterListLabelControler>(path);
            CharacterLabelArt(label);
            label.arrSpriteStatus = Sprites("GunStatus", 6);
            label.arrSpriteTeam = Sprites("Team", 8);
            label.arrSpriteTeamLeader = Sprites("TeamLeader", 8);
            Unset(label.parentController);
        }
        // A holder lends a label from the list's pool; the list sets both their parents.
        CommonCharacterListLabelHolderController holder = Prefab<CommonCharacterListLabelHolderController>("UGUIPrefabs/Common/CharacterListLabelHolder");
        Unset(holder.parentController);
        Unset(holder.currentLabel);
        return list;
    }

    // A character card's sprites: the dummy-link badges 2-5, the frames of ranks 4-6, one icon per gun type.
    static void CharacterLabelArt(CommonCharacterLabelControler label)
    {
        label.arrSpriteType = Sprites("GunType", 8);
        label.arrSpriteHighRankFrame = Sprites("HighRankFrame", 3);
        label.arrSpriteNumber = Sprites("Number", 4);
    }

    // The systems that live on through scene loads (each keeps itself with DontDestroyOnLoad): made once.
    static void Keep<T>(string name) where T : Component
    {
        if (GameObject.Find(name) == null) Root(name, typeof(T));
    }
}
