// The tools' scenes of the battle replay and check, as the editor would have saved them: the record browser
// (BattleMoni: its menu, fields and lists) and the battle simulator (BattleMoniController with its characters, BattleMoniSet).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The record browser: the region, uid and battle fields, the loop count and speed, the lists of regions, uids and
    // battles (each with its row to copy, a RecordItem whose first child is its text), the record shown and the results.
    // The menu is a part of the tool's object, which the tool keeps across the replays' scene loads.
    static void Scene_BattleRecord()
    {
        Canvas();
        BattleMoni tool = (BattleMoni)Root("BattleRecord", typeof(BattleMoni));
        GameObject menu = Child(tool.gameObject, "Menu");
        tool.maincanvas = menu.AddComponent<Canvas>();
        tool.areaTextField = Child<InputField>(menu, "Region");
        tool.uidTextField = Child<InputField>(menu, "UID");
        tool.battleTextField = Child<InputField>(menu, "BattleID");
        tool.loopTimeInput = Child<InputField>(menu, "LoopTime");
        tool.speedInput = Child<InputField>(menu, "Speed");
        tool.AreaField = RecordList(menu, "Regions");
        tool.UIDField = RecordList(menu, "UIDs");
        tool.RecordField = RecordList(menu, "Battles");
        tool.showText = Child<Text>(menu, "Current");
        tool.currentTimeText = Child<Text>(menu, "Time");
        tool.currentRecText = Child<Text>(menu, "Record");
        tool.textField = Child<Text>(menu, "Results");
    }

    // The battle simulator: its grid screen (BattleMoniSet, with the grid screen's tile and buff display prefabs and the
    // 3x3 preview of a character's buff cells) and the simulator (BattleMoniController) with its characters, one
    // BattleSimulatorGun each, against enemy team 1. The grid screen wakes first: back from a battle, the simulator's new
    // copy has the kept one reload its characters onto this scene's grid screen.
    static void Scene_BattleMoni()
    {
        Canvas();
        BattleMoniSet set = (BattleMoniSet)Root("MoniSet", typeof(BattleMoniSet));
        TileSettingPrefab();
        FormationSettingController setting = Prefab<FormationSettingController>("UGUIPrefabs/Formation/TileSetting");
        set.prefabTile = setting.prefabTile;
        set.prefabHUD = setting.prefabHUD;
        set.tilePrefabController = Child<TilePrefabController>(set.gameObject, "TilePreview");
        Parts(set.tilePrefabController.gameObject, "Cell", 9);
        BattleMoniController moni = (BattleMoniController)Root("BattleMoni", typeof(BattleMoniController));
        moni.enemyTeamId = 1;
        string[] codes = { "Handgun1", "Smg1" };
        for (int i = 0; i < codes.Length; i++)
        {
            BattleSimulatorGun gun = Child<BattleSimulatorGun>(moni.gameObject, "Gun" + (i + 1));
            gun.code = codes[i];
            gun.position = new[] { 5, 4 }[i];
            gun.level = 20;
            gun.number = 1;
            gun.ammo = 5;
            gun.mre = 10;
        }
    }

    // A list of the record browser with its row to copy.
    static RectTransform RecordList(GameObject menu, string name)
    {
        GameObject list = Child(menu, name);
        GameObject row = Child(list, "Row");
        Child<Text>(row, "Text");
        row.AddComponent<RecordItem>();
        return (RectTransform)list.transform;
    }
}
