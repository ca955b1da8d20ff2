// Stand-in for the Etcetera Android plugin: email composer, review prompt and local notifications, written to the log.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class EtceteraAndroidManager
{
#pragma warning disable 0067 // no alert dialog is shown here, so this is never raised
	public static event Action<string> alertButtonClickedEvent;
#pragma warning restore 0067
	public static event Action askForReviewWillOpenMarketEvent;

	internal static void WillOpenMarket()
	{
		if(askForReviewWillOpenMarketEvent != null) askForReviewWillOpenMarketEvent();
	}
}

public static class EtceteraAndroid
{
	/// <summary>
	/// The review prompt's state, kept on the device like the plugin's own preferences.
	/// </summary>
	private class ReviewState
	{
		public int Launches;
		public DateTime FirstCall;
		public bool Rated;
	}

	private static int lastNotificationId;
	private static HashSet<int> notifications = new HashSet<int>();

	private static string ReviewPath
	{
		get { return Path.Combine(Application.persistentDataPath, "etcetera-review.json"); }
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		showEmailComposer(toAddress, subject, text, isHTML, null);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
	{
		if(attachmentFilePath != null && !File.Exists(attachmentFilePath))
		{
			Console.WriteLine("[Etcetera] email composer not opened, no attachment at " + attachmentFilePath);
			return;
		}
		// The stub only writes to the log, whereas the plugin opens the device's email composer.
		Console.WriteLine("[Etcetera] email composer to=" + toAddress + " subject=" + subject + " body=" + text + " attachment=" + attachmentFilePath);
	}

	/// <summary>
	/// Prompts only once the calls reach the launch count and the hours since the first call pass
	/// the threshold, and never again after the player rated.
	/// </summary>
	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
	{
		ReviewState state = LoadReview();
		state.Launches++;
		SaveReview(state);
		double hours = (DateTime.UtcNow - state.FirstCall).TotalHours;
		if(state.Rated)
		{
			Console.WriteLine("[Etcetera] review prompt not shown: already rated");
		}
		else if(state.Launches < launchesUntilPrompt)
		{
			Console.WriteLine("[Etcetera] review prompt not shown: launch " + state.Launches + " of " + launchesUntilPrompt);
		}
		else if(hours < hoursUntilFirstPrompt)
		{
			Console.WriteLine("[Etcetera] review prompt not shown: " + hours.ToString("0.0") + " of " + hoursUntilFirstPrompt + " hours since the first launch");
		}
		else
		{
			askForReviewNow(title, message, isAmazonAppStore);
		}
	}

	/// <summary>
	/// Shows the prompt; the player takes its rate button and the store opens.
	/// </summary>
	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		// The stub shows no dialog. The rate button counts as taken at once and the store event
		// fires, whereas the plugin shows a dialog that the player answers.
		Console.WriteLine("[Etcetera] review prompt " + title + ": " + message);
		ReviewState state = LoadReview();
		state.Rated = true;
		SaveReview(state);
		Console.WriteLine("[Etcetera] rate taken, opening the store");
		EtceteraAndroidManager.WillOpenMarket();
	}

	private static ReviewState LoadReview()
	{
		return File.Exists(ReviewPath) ? JsonConvert.DeserializeObject<ReviewState>(File.ReadAllText(ReviewPath)) : new ReviewState { FirstCall = DateTime.UtcNow };
	}

	private static void SaveReview(ReviewState state)
	{
		File.WriteAllText(ReviewPath, JsonConvert.SerializeObject(state));
	}

	public static void resetAskForReview()
	{
		Console.WriteLine("[Etcetera] review state reset");
		File.Delete(ReviewPath);
	}

	public static int scheduleNotification(long secondsFromNow, string title, string text)
	{
		// The stub only logs an id here and never posts a notification, unlike the plugin, which
		// schedules one on the device.
		int id = ++lastNotificationId;
		notifications.Add(id);
		Console.WriteLine("[Etcetera] notification " + id + " in " + secondsFromNow + " s: " + title + ": " + text);
		return id;
	}

	public static void cancelNotification(int id)
	{
		Console.WriteLine(notifications.Remove(id) ? "[Etcetera] notification " + id + " cancelled" : "[Etcetera] no notification " + id + " to cancel");
	}

	public static void cancelAllNotifications()
	{
		Console.WriteLine("[Etcetera] all " + notifications.Count + " notifications cancelled");
		notifications.Clear();
	}
}
