/*
 * Runs a text command: input containing "notifi" schedules a test autoMission notification with a
 * random id from 1 to 9999.
 */
using System;using System.Collections;using System.Collections.Generic;using UnityEngine;
public class Console
{
    public static void Run(string input)
    {
        if (input.Contains("notifi"))
        {
            NotificationController.Notification notifi = new NotificationController.Notification("test", 10, NotificationController.NotifiType.autoMission, UnityEngine.Random.Range(1, 10000));
            notifi.Schedule();
        }
    }
}
