/*
 * Tracks one repair in a fix slot: the gun being repaired, the slot and the start time. The
 * notification fires after the gun's fix duration and is keyed by slot. Finishing posts the slot
 * to the server. On success it restores the gun's life and drops this action from
 * GameData.listFixAction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using DG.Tweening;
using GF.Battle;

public class FixAction {
    public int slotId;
    public long gunId;
    private Gun _gun;
    /// <summary>
    /// On first use the gun is looked up in GameData.listGun by gunId and cached. A failed lookup
    /// stays null and is tried again on the next read.
    /// </summary>
    public Gun Gun {
        get {
            if (null == _gun)
                _gun = GameData.listGun.Find(g => g.id == gunId);
            return _gun;
        }
    }

    public int startTime;


    public FixAction(long gunId, int slotId) {
        this.gunId = gunId;
        this.slotId = slotId;

        startTime = GameData.GetCurrentTimeStamp();

        ScheduleLocalNotification();
    }

    public FixAction(JsonData jsonData) {
        slotId = jsonData["fix_slot"].Int;
        gunId = jsonData["gun_with_user_id"].Long;
        startTime = jsonData["start_time"].Int;
    }

    public void ScheduleLocalNotification() {
        // Delay example: a start of 1000, a fix duration of 600 and a current time of 1300 give
        // 300 seconds.
        NotificationController.ScheduleLocalNotification(string.Format("{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.修复完成) + "！", Gun.info.name), startTime + Gun.GetFixDuration() - GameData.GetCurrentTimeStamp(), NotificationController.NotifiType.fix, slotId);
    }

    public void CancelLocalNotification() {
        NotificationController.CancelLocalNotification(NotificationController.NotifiType.fix, slotId);
    }

    private Action handle;
    public void RequestFinishFix(Action handle) {
        this.handle = handle;
        StringBuilder sb = new StringBuilder();
        JsonWriter jw = new JsonWriter(sb);
        jw.WriteObjectStart();
        jw.WritePropertyName("fix_slot");
        jw.Write(slotId);
        jw.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.FixFinish, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.结束修复), sb, RequestFinishFixHandle);
    }

    private void RequestFinishFixHandle(WWW www) {
        CancelLocalNotification();


        // Only a success reply changes any state or calls handle.
        if (ConnectionController.CheckONE(www.text)) {
            CancelLocalNotification();
            Gun.life = Gun.maxLife;
            GameData.listFixAction.Remove(this);
            Gun.UpdateStatus();
            if (null != handle)
                handle();

        }
    }
}
