// The scene Quests as the editor would have saved it: the quest list (Main/Items) makes its rows from the quest label
// prefab, and the camera the rows check their place against.
using UnityEngine;

public static partial class Scenes
{
    static void Scene_Quests()
    {
        Canvas();
        Camera();
        GameObject quests = Root("Quests", typeof(QuestsController)).gameObject;
        LabelList(Part(quests, "Main/Items"), "UGUIPrefabs/Quests/QuestLabel");
    }

    // The label prefab holds the label's script.
    static void Prefabs_Quests()
    {
        EngineHost.RegisterPrefab("UGUIPrefabs/Quests/QuestLabel", go => go.AddComponent<QuestsLabelController>());
    }
}
