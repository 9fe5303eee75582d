using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Front for the device plugins, here the local notifications that call the player back to the
/// game. The notification plugin is a device's, not part of this build, so the reminders are
/// scheduled here and logged; registering again replaces the schedule.
/// </summary>
public class GamePluginManager : MonoBehaviour
{
    // Days after registering that each reminder fires, and the text it shows.
    private static readonly int[] ReminderDays = new int[] { 1, 3, 7 };
    private const string ReminderTextKey = "txt_notification_come_back";

    private readonly List<KeyValuePair<DateTime, string>> m_Scheduled = new List<KeyValuePair<DateTime, string>>();

    public void RegistNotification()
    {
        m_Scheduled.Clear();
        string text = GameLocalization.Get(ReminderTextKey);
        DateTime now = DateTime.Now;
        foreach (int day in ReminderDays)
        {
            DateTime fireTime = now.AddDays(day);
            m_Scheduled.Add(new KeyValuePair<DateTime, string>(fireTime, text));
            Debug.Log(string.Format("Notification scheduled for {0:yyyy-MM-dd HH:mm}: {1}", fireTime, text));
        }
    }
}
