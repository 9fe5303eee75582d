using System;
using UnityEngine;

/// <summary>
/// Front for the device plugins, here the local notifications that call the player back to the
/// game. The notification plugin is a device's, not part of this build, so the reminders are
/// only logged.
/// </summary>
public class GamePluginManager : MonoBehaviour
{
    // Days after registering that each reminder fires, and the text it shows.
    private static readonly int[] ReminderDays = new int[] { 1, 3, 7 };
    private const string ReminderTextKey = "txt_notification_come_back";

    public void RegistNotification()
    {
        string text = GameLocalization.Get(ReminderTextKey);
        DateTime now = DateTime.Now;
        foreach (int day in ReminderDays)
        {
            DateTime fireTime = now.AddDays(day);
            Debug.Log(string.Format("Notification scheduled for {0:yyyy-MM-dd HH:mm}: {1}", fireTime, text));
        }
    }
}
