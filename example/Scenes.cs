// The scenes of the start, as the engine's editor would have saved them: root objects, their components and inspector values.
// A scene S holds its canvas (the missing layout) and a root "S" with the component SController; a method Scene_S in this
// partial class builds a scene that holds more; a method Prefabs_<Area> registers the saved values of the missing prefabs
// that its scenes instantiate (EngineHost.RegisterPrefab).
using System;
using System.Reflection;
using UnityEngine;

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

    // The systems that live on through scene loads (each keeps itself with DontDestroyOnLoad): made once.
    static void Keep<T>(string name) where T : Component
    {
        if (GameObject.Find(name) == null) Root(name, typeof(T));
    }
}
