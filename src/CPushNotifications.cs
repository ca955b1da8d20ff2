/*
 * Schedules three local reminders through EtceteraAndroid, one, three and seven days ahead, each
 * using the text at the same index as its delay. It keeps the returned ids so that
 * RemoveLocalNotifications can cancel every reminder scheduled so far.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Local reminders to come back to the game, scheduled through the device's notifications.
/// </summary>
public class CPushNotifications : MonoBehaviour
{
	/// <summary>
	/// Seconds in a day: 24 * 60 * 60 = 86400, so the delays are 86400, 259200 and 604800 seconds.
	/// </summary>
	private const long DAY = 24 * 60 * 60;
	private const string TITLE = "Picture quiz";

	private static readonly long[] DELAYS = { DAY, 3 * DAY, 7 * DAY };
	private static readonly string[] TEXTS =
	{
		"Your next picture is waiting. Can you name it?",
		"Stuck on a level? Your coins can buy a hint.",
		"It has been a week! Come back and guess a few more icons.",
	};

	private List<int> notificationIds = new List<int>();

	public void ScheduleIconicLocals()
	{
		for(int i = 0; i < DELAYS.Length; i++)
		{
			notificationIds.Add(EtceteraAndroid.scheduleNotification(DELAYS[i], TITLE, TEXTS[i]));
		}
	}

	public void RemoveLocalNotifications()
	{
		foreach(int id in notificationIds)
		{
			EtceteraAndroid.cancelNotification(id);
		}
		// Clearing the ids stops a later call from cancelling the same ids again.
		notificationIds.Clear();
	}
}
