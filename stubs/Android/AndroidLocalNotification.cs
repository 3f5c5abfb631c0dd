// Stand-in for AndroidLocalNotification (Android local-notification plug-in): schedules and cancels device notifications; there is no device, so it does nothing.
using UnityEngine;

public class AndroidLocalNotification
{
    public enum NotificationExecuteMode
    {
        Inexact
    }

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
    }

    public static void CancelNotification(int id)
    {
    }
}
