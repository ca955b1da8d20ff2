// Not engine API: what the engine itself does around the game (load a built scene, step frames, keys, screen, pause, quit), for the example and the tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static KeyCode pendingDown, pendingUp;

		public static int Frame { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static IEnumerable<GameObject> Objects { get { return Scene.all.ToList(); } }

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());
		}

		/// <summary>
		/// Loads the objects built so far: Awake and OnEnable for the active ones, in the order they were built.
		/// </summary>
		public static void Load()
		{
			Scene.loaded = true;
			foreach(GameObject go in Scene.all.ToList())
				Scene.Sync(go);
		}

		public static void Step()
		{
			Frame++;
			Input.down = pendingDown;
			Input.up = pendingUp;
			pendingDown = pendingUp = KeyCode.None;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> live = Behaviours().ToList();
			foreach(MonoBehaviour mb in live.Where(b => !b.started))
			{
				if(Live(mb))
				{
					mb.started = true;
					Scene.Send(mb, "Start");
				}
			}
			foreach(MonoBehaviour mb in live)
			{
				if(Live(mb) && mb.started)
					Scene.Send(mb, "Update");
			}
			foreach(Coroutine c in coroutines.ToList())
			{
				if(c.Ready)
					c.Run();
			}
			Input.down = Input.up = KeyCode.None;
		}

		public static void Run(float seconds)
		{
			for(float t = 0; t < seconds; t += FrameTime)
				Step();
		}

		public static void PressKey(KeyCode key) { pendingDown = key; }
		public static void ReleaseKey(KeyCode key) { pendingUp = key; }

		public static void SetScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void Pause(bool paused)
		{
			foreach(MonoBehaviour mb in Behaviours().Where(b => b.awoken).ToList())
				Scene.Send(mb, "OnApplicationPause", paused, true);
		}

		public static void Quit()
		{
			foreach(MonoBehaviour mb in Behaviours().Where(b => b.awoken).ToList())
				Scene.Send(mb, "OnApplicationQuit");
		}

		/// <summary>
		/// Types into the open on-screen keyboard and closes it, as its done key does.
		/// </summary>
		public static bool Type(string text)
		{
			TouchScreenKeyboard kb = TouchScreenKeyboard.open;
			if(kb == null || !kb.active)
				return false;
			kb.text = text;
			kb.done = true;
			kb.active = false;
			return true;
		}

		/// <summary>
		/// Destroys the scene and resets time, input and screen, so a fresh scene can be built.
		/// </summary>
		public static void Unload()
		{
			foreach(GameObject go in Scene.all.Where(o => o.transform.parent == null).ToList())
				Object.Destroy(go);
			Scene.all.Clear();
			Scene.loaded = false;
			coroutines.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			Frame = 0;
			QuitRequested = false;
			TouchScreenKeyboard.open = null;
			Screen.width = 640;
			Screen.height = 1136;
			Exceptions.Clear();
		}

		private static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Scene.all.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>());
		}

		private static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;
		}
	}
}
