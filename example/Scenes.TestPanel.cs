// The test panel's scenes as the editor would have saved them: "test" (the debug panel testPelvetec and the object that
// NewBehaviourScript finds) and "LoadAssetTest" (the bundle-loading test, which goes on to Factory).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The panel on its root "test"; its field AVGId takes a story script's id, which the field's Text shows as the engine's
    // field does; the root "aaaa", which NewBehaviourScript looks up by name.
    static void Scene_test()
    {
        Canvas();
        testPelvetec panel = (testPelvetec)Root("test", typeof(testPelvetec));
        panel.textAVGId = Part<Text>(panel.gameObject, "AVGId/Text");
        Part<InputField>(panel.gameObject, "AVGId").onValueChanged.AddListener(id => panel.textAVGId.text = id);
        Root("aaaa", typeof(NewBehaviourScript));
    }

    static void Scene_LoadAssetTest()
    {
        Canvas();
        Root("LoadAssetTest", typeof(LoadAssetTest));
    }
}
