// Stand-in for the engine's time, input, screen, log, application, sound, on-screen keyboard and WWW services.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum KeyCode { None, Escape, F9, F10 }

	public static class Input
	{
		internal static KeyCode down, up;
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && down == key; }
		public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && up == key; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 1136;
	}

	public static class Debug
	{
		public static void Log(object message) { Write("[Log] ", message); }
		public static void LogWarning(object message) { Write("[Warning] ", message); }
		public static void LogError(object message) { Write("[Error] ", message); }

		private static void Write(string level, object message)
		{
			// Unity keeps line breaks in a message, but this stub drops every CR, LF and tab and
			// joins the rest with single spaces, so each call prints one line.
			Console.WriteLine(level + string.Join(" ", (message + "").Split(new[] { '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries)));
		}
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// These are fixed values: Unity reports the real editor and play state.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if(string.IsNullOrEmpty(path))
					path = Path.Combine(AppContext.BaseDirectory, "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Unity closes the player, but this stub only prints a line and sets
		/// EngineHost.QuitRequested.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("[Application] quit");
			EngineHost.QuitRequested = true;
		}

		/// <summary>
		/// Unlike Unity, nothing is opened: the address is only printed.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
	}

	public sealed class AudioClip : Object { }

	/// <summary>
	/// Plays nothing; each sound that would be heard is written as one line naming its clip.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			Heard(clip);
		}

		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { Heard(oneShot); }

		private void Heard(AudioClip sound)
		{
			if(sound != null && !mute)
				Console.WriteLine("[Audio] " + sound.name);
		}
	}

	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard open;
		public string text;
		public bool done;
		public bool active;

		public static TouchScreenKeyboard Open(string text)
		{
			open = new TouchScreenKeyboard { text = text, active = true };
			return open;
		}
	}

	/// <summary>
	/// Real HTTP, finished before the constructor returns.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if(postData != null)
					request.Content = new ByteArrayContent(postData);
				if(headers != null)
				{
					foreach(DictionaryEntry h in headers)
					{
						try
						{
							if(!request.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value) && request.Content != null)
								request.Content.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
						}
						catch(Exception)
						{
						}
					}
				}
				HttpResponseMessage response = client.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if(!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch(Exception e)
			{
				bytes = new byte[0];
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public void Dispose() { }
	}
}
