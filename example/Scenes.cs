// The scenes of the start, as the engine's editor would have saved them: root objects, their components and inspector values.
using System;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("HotUpdate", () =>
        {
            Canvas();
            Keep<ConnectionController>("ConnectionSystem");
            Keep<CommonGuideController>("GuideSystem");
            Keep<StatisticsController>("StatisticsSystem");
            Keep<UIManager>("UIManager");
            HotUpdateController hot = Root<HotUpdateController>("HotUpdate");
            hot.clientVersion = "1.0.0";
            hot.ResGlobal = HotUpdateController.UsePath.UseResourcesPath;
        });
        EngineHost.RegisterScene("Login", () => { Canvas(); Root<LoginController>("Login"); });
        EngineHost.RegisterScene("Home", () => { Canvas(); Root<HomeController>("Home"); });
        EngineHost.RegisterScene("Tutorial", () => { Canvas(); Root<TutorialController>("Tutorial"); });
    }

    // The scene's canvas: the missing layout, tagged "Canvas" as the code finds it.
    static GameObject Canvas()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "Canvas";
        EngineHost.MarkLayout(canvas);
        return canvas;
    }

    static T Root<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        EngineHost.MarkLayout(go);
        return go.AddComponent<T>();
    }

    // The systems that live on through scene loads (each keeps itself with DontDestroyOnLoad): made once.
    static void Keep<T>(string name) where T : Component
    {
        if (GameObject.Find(name) == null) Root<T>(name);
    }
}
