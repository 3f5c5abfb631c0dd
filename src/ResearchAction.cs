/*
 * Tracks one skill-training slot and sends the server requests that finish it, either normally or
 * instantly. Each request posts the slot number as JSON and registers a handler. On a successful
 * response, the handler runs the stored callback with the slot's gun and removes this action from
 * GameData.listResearchAction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GF.Battle;
using LitJson;
using UnityEngine;

public class ResearchAction
{
    public int slotId;
    public long gunId;
    Gun gun;

    /// <summary>
    /// Looks the gun up in GameData.listGun by gunId on first access and caches it. If no gun
    /// matches, it stays null and the search repeats on the next access.
    /// </summary>
    public Gun Gun {
        get {
            if (gun == null) {
                gun = GameData.listGun.Find(g => g.id == gunId);
            }
            return gun;
        }
    }

    public int skillNum;
    public int endTime;
    Action<Gun> TrainingFinishAction;
    Action<Gun> QuickFinishAction;
    MonoBehaviour invoker;

    /// <summary>
    /// A null argument keeps any previously stored callback rather than clearing it.
    /// </summary>
    public void RequestSkillTrainingFinish (Action<Gun> action = null) {
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.训练结束_70) + "......");
        if (action != null) {
            TrainingFinishAction = action;
        }
        StringBuilder strForm = new StringBuilder();

        LitJson.JsonWriter w1 = new LitJson.JsonWriter(strForm);

        w1.WriteObjectStart();

        w1.WritePropertyName("upgrade_slot");
        // The server slot is one-based, so slotId 0 is sent as "upgrade_slot": 1.
        w1.Write(slotId + 1);

        w1.WriteObjectEnd();

        ConnectionController.CreateConnection(RequestUrls.SkillTrainingFinish, Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.训练结束_70) + "......", strForm, SkillNormalFinishHandle);
    }

    /// <summary>
    /// If CheckONE rejects the response, nothing happens, and this action stays in the list.
    /// </summary>
    void SkillNormalFinishHandle (WWW www) {
        if (ConnectionController.CheckONE(www.text)) {
            if (TrainingFinishAction != null) {
                TrainingFinishAction(Gun);
            }
            GameData.listResearchAction.Remove(this);
        }
    }

    /// <summary>
    /// Mirrors RequestSkillTrainingFinish, with its own callback field, URL and handler.
    /// </summary>
    public void RequestSkillTrainingQuickFinish (Action<Gun> action = null) {
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.立即完成_71) + "......");
        if (action != null) {
            QuickFinishAction = action;
        }
        StringBuilder strForm = new StringBuilder();
        LitJson.JsonWriter w1 = new LitJson.JsonWriter(strForm);

        w1.WriteObjectStart();

        w1.WritePropertyName("upgrade_slot");
        w1.Write(slotId + 1);

        w1.WriteObjectEnd();

        ConnectionController.CreateConnection(RequestUrls.SkillQuicklyFinish, Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.训练结束_70), strForm, SkillQuicklyFinishHandle);

    }

    void SkillQuicklyFinishHandle (WWW www) {
        if (ConnectionController.CheckONE(www.text)) {
            if (QuickFinishAction != null) {
                QuickFinishAction(this.Gun);
            }
            GameData.listResearchAction.Remove(this);
        }
    }
}
