/*
 * Collects pending local notifications in a static list and hands them to the Android notification
 * plugin only when the app loses focus. On focus loss each entry is scheduled for the time left
 * until its fire time. On focus gain each entry is cancelled again but kept, so it can be
 * scheduled afresh on the next focus loss. An entry's id is its type value plus a sub id, and a
 * new entry replaces any older entry with the same id.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationController : MonoBehaviour {
    public enum NotifiType {
        operation = 100,
        fix = 200,
        bp = 300,
        autoMission = 400,
        research = 500,
        gunDevelop = 600,
        equipDevelop = 700,
    }

    /// <summary>
    /// Keeps an absolute fire time rather than the delay, so each Schedule call asks only for the
    /// time still left. For example, a 3600 delay created at T and scheduled at T+600 is sent with
    /// delay 3000.
    /// </summary>
    public class Notification{
        private string body;
        private int fireTime;
        public int id;

        public Notification(string body, int delay, NotificationController.NotifiType type, int subId){
            this.body = body;
            this.fireTime = delay + GameData.GetCurrentTimeStamp();
            // For example, fix (200) with subId 3 gives id 203; the same id is used both to
            // replace list entries and to cancel the OS notification.
            this.id = (int)type + subId;
        }

        public bool Schedule() {
            int delay = fireTime - GameData.GetCurrentTimeStamp();
            NDebug.Log(string.Format("body:{0};delay:{1};id:{2}", body, delay, id));

            // Returns false when fewer than 10 timestamp units remain, including past fire times;
            // OnApplicationFocus then drops the entry.
            if ( delay < 10 ) {
                return false ;
            }

            AndroidLocalNotification.SendNotification(
                id,
                delay,
                Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.少女前线_68),
                body,
                new Color32(0xff, 0x44, 0x44, 255), // color
                true, // sound
                false, // vibrate
                true, // lights
                "", // small icon
                AndroidLocalNotification.NotificationExecuteMode.Inexact );
            return true ;
        }

        public void Cancel(){
            NDebug.Log(string.Format("body:{0};id:{1}", body, id));
            AndroidLocalNotification.CancelNotification(id);
        }
    }

    /// <summary>
    /// Shared by every controller instance and by the static API; entries are only queued here
    /// until focus is lost.
    /// </summary>
    static List<Notification> listNotification = new List<Notification>();

    public static void ScheduleLocalNotification(string body, int delay, NotificationController.NotifiType type, int subId = 0) {

        // Only the first four types have their own setting; research, gunDevelop and equipDevelop
        // fall through and are gated only by the global setting below.
        switch (type) {
            case NotifiType.operation:
                if (!ConfigData.GetLocalNotification(ConfigData.NotificationSetting.notifiOperation)) {
                    return;
                }
            break;
            case NotifiType.fix:
                if (!ConfigData.GetLocalNotification(ConfigData.NotificationSetting.notifiFix)) {
                    return;
                }
            break;
            case NotifiType.bp:
                if (!ConfigData.GetLocalNotification(ConfigData.NotificationSetting.notifiBp)) {
                    return;
                }
            break;
            case NotifiType.autoMission:
                if (!ConfigData.GetLocalNotification(ConfigData.NotificationSetting.notifiAutoMission)) {
                    return;
                }
            break;
            case NotifiType.research:
            break;
            case NotifiType.gunDevelop:
            break;
            case NotifiType.equipDevelop:
            break;
        }

        // The global switch is checked after the per-type one, so both must be on for the four
        // gated types.
        if (!ConfigData.GetLocalNotification(ConfigData.NotificationSetting.notifiAll)) {
            return;
        }

        Notification notification = new Notification(body, delay, type, subId);

        // Removing any entry with the same id first keeps at most one entry per id; scheduling
        // fix/2 twice keeps only the second.
        listNotification.RemoveAll(n => n.id == (int)type + subId );
        listNotification.Add(notification);
    }

    /// <summary>
    /// Takes the entry off the pending list, so the next focus loss does not schedule it.
    /// </summary>
    public static void CancelLocalNotification(NotificationController.NotifiType type, int id = 0){
        listNotification.RemoveAll(n => n.id == (int)type + id );
    }

    internal static void Reset() {
        listNotification.Clear();
    }

    private void Awake() {
        // Keeps this component alive across scene loads so it keeps receiving focus events.
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationFocus(bool isFocus){
        for ( int i = 0 ; i < listNotification.Count ; i ++ ) {
            if ( isFocus ) {
                listNotification[i].Cancel();
            }
            else{
                if ( !listNotification[i].Schedule()) {
                    // Decrementing i after RemoveAt keeps the loop from skipping the item that
                    // shifted into this index.
                    listNotification.RemoveAt( i );
                    i--;
                }
            }
        }
    }
}
