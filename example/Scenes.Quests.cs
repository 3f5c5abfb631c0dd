// The scene Quests as the editor would have saved it: the quest list (Main/Items) makes its rows from the quest label
// prefab, and the camera the rows check their place against.
using UnityEngine;

public static partial class Scenes
{
    static void Scene_Quests()
    {
        Canvas();
        ShopMailCamera();
        Transform quests = Root("Quests", typeof(QuestsController)).transform;
        ShopMailList(quests, "Main/Items", "UGUIPrefabs/Quests/QuestLabel", typeof(QuestsLabelController));
    }

    // A list of labels (CommonListController) loaded by path: the label prefab holds the label's script.
    static void ShopMailList(Transform root, string path, string labelPath, System.Type label)
    {
        GameObject prefab = (GameObject)Resources.Load(labelPath);
        if (prefab.GetComponent(label) == null) prefab.AddComponent(label);
        CommonListController list = ShopMailPart(root, path, true).AddComponent<CommonListController>();
        list.labelPath = labelPath;
        list.childPrefab = prefab;
    }

    static void ShopMailCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        EngineHost.MarkLayout(camera);
        camera.AddComponent<Camera>();
    }

    // The object at path under parent, made with its parents; active or not.
    static GameObject ShopMailPart(Transform parent, string path, bool active)
    {
        foreach (string name in path.Split('/'))
        {
            Transform child = parent.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.SetParent(parent, false);
            }
            parent = child;
        }
        parent.gameObject.SetActive(active);
        return parent.gameObject;
    }
}
