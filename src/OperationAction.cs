/*
 * Tracks one logistics operation run by a team: its OperationInfo, the team id and the start time.
 * Both constructors schedule an end notification keyed by the operation id, unless the operation
 * notification setting is off. Finishing posts the operation id. The reply handler builds the
 * settlement screen, grants item and resource rewards and updates the team's guns. It then removes
 * this action from GameData.listOperationAction and calls handle, then bindHandle.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using LitJson;
using UnityEngine;
using GF.Battle;

public class OperationAction {
    public OperationInfo operationInfo;
    public int teamId;
    public int startTime;

    public OperationAction(JsonData jsonData) {
        // This is null when no loaded OperationInfo has that operation_id.
        operationInfo = GameData.listOperationTypeInfo.Find(ot => ot.id == jsonData["operation_id"].Int);
        teamId = jsonData["team_id"].Int;
        startTime = jsonData["start_time"].Int;
        ScheduleLocalNotification();
    }

    public OperationAction(int teamId, OperationInfo operationInfo) {
        startTime = GameData.GetCurrentTimeStamp();
        this.teamId = teamId;
        this.operationInfo = operationInfo;
        ScheduleLocalNotification();
    }

    public void ScheduleLocalNotification() {
        if (!ConfigData.GetLocalNotification(ConfigData.NotificationSetting.notifiOperation))
            return;
        // Delay example: a start of 1000, a duration of 3600 and a current time of 2000 give 2600
        // seconds.
        NotificationController.ScheduleLocalNotification(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.后勤支援) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.行动结束) + "！", operationInfo.ToString()), startTime + operationInfo.duration - GameData.GetCurrentTimeStamp(), NotificationController.NotifiType.operation, operationInfo.id);
    }

    public void CancelLocalNotification() {
        NotificationController.CancelLocalNotification(NotificationController.NotifiType.operation, operationInfo.id);
    }

    /// <summary>
    /// An extra callback set from outside, run after handle once the settlement has been built.
    /// </summary>
    public Action bindHandle;

    private Action handle;
    public void RequestFinishOperation(Action handle) {
        this.handle = handle;
        StringBuilder sb = new StringBuilder();
        JsonWriter jw = new JsonWriter(sb);
        jw.WriteObjectStart();
        jw.WritePropertyName("operation_id");
        jw.Write(operationInfo.id);

        jw.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.FinishOperation, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.结束行动), sb, RequestFinishOperationHandle);
    }

    private void RequestFinishOperationHandle(WWW www) {
        GameObject uiOperationSettlement = (GameObject)Resources.Load("UIOperationSettlement");
        CommonOperationSettlementController controller = GameObject.Instantiate(uiOperationSettlement).GetComponent<CommonOperationSettlementController>();
        controller.transform.SetParent(CommonController.MainCanvas.transform, false);
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
        string itemIds = (string)jsonData["item_id"];
        List<ItemPackage> lip = ItemPackage.GetItamPackageListFromIdStr(itemIds);
        // Each item sets the same imageItem sprite, so when there are several items the last one's
        // icon is shown.
        foreach (var ip in lip) {
            ip.GetItems();
            var ci = CommonController.InstantiateItemIcon(ip.info, 1).GetComponent<CommonIconController>();
            controller.imageItem.sprite = ci.imageIcon.sprite;
        }
        bool isBig = jsonData["big_success"].Bool;
        controller.SetIsBig(isBig);
        // A big success multiplies each reward by 1.5 and rounds down: 75 becomes 112 and 100
        // becomes 150.
        int mpValue = isBig == true ? Mathf.FloorToInt(operationInfo.mp * 1.5f) : operationInfo.mp;
        int mreValue = isBig == true ? Mathf.FloorToInt(operationInfo.mre * 1.5f) : operationInfo.mre;
        int ammoValue = isBig == true ? Mathf.FloorToInt(operationInfo.ammo * 1.5f) : operationInfo.ammo;
        int partValue = isBig == true ? Mathf.FloorToInt(operationInfo.part * 1.5f) : operationInfo.part;
        // A resource already at 300000 or more gains nothing. Below that, the full amount is added
        // even if the sum passes 300000.
        GameData.userInfo.mp += GameData.userInfo.mp >= 300000 ? 0 : mpValue;
        GameData.userInfo.mre += GameData.userInfo.mre >= 300000 ? 0 : mreValue;
        GameData.userInfo.ammo += GameData.userInfo.ammo >= 300000 ? 0 : ammoValue;
        GameData.userInfo.part += GameData.userInfo.part >= 300000 ? 0 : partValue;
        controller.SetMpValue(GameData.userInfo.mp >= 300000 ? 0 : mpValue);
        controller.SetFoodValue(GameData.userInfo.mre >= 300000 ? 0 : mreValue);
        controller.SetAmmoValue(GameData.userInfo.ammo >= 300000 ? 0 : ammoValue);
        controller.SetPartValue(GameData.userInfo.part >= 300000 ? 0 : partValue);
    
        // The action is removed before the team's guns refresh their status.
        GameData.listOperationAction.Remove(this);
        List<Gun> listTeamGun = GameData.listGun.FindAll(g => g.teamId == teamId);
        foreach (Gun g in listTeamGun) {
            g.UpdateStatus();
            // The team gun at location 1 supplies the leader picture and the end voice line.
            if (g.location == 1) {
                controller.SetLeaderPic(g);
                CommonAudioController.PlayCharacterVoice(g.info.code, VoiceType._OPERATIONOVER_, true);

            }
        }
        // Both callbacks are optional and run in this order, after all state changes.
        if (null != handle)
            handle();

        if (null != bindHandle)
            bindHandle();

    }

}
