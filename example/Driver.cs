using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The engine's input and screen part: turns typed commands into touches, keys and frames, and tells
/// what the screen shows. The tests drive the game through the same calls.
/// </summary>
public static class Driver
{
	/// <summary>
	/// Frames run after each command so a tap settles (folds, flights and coin animations end).
	/// </summary>
	public const float SettleSeconds = 1.5f;

	public static CGameLogic Start(int width = 640, int height = 1136)
	{
		EngineHost.Unload();
		EngineHost.SetScreenSize(width, height);
		CGameLogic game = SceneBuilder.Build();
		EngineHost.Load();
		Settle();
		return game;
	}

	public static void Settle(float seconds = SettleSeconds)
	{
		EngineHost.Run(seconds);
	}

	/// <summary>
	/// A touch on the named object (a path suffix such as "Row2/Letter 001" picks among equal names).
	/// Returns null when the touch landed, else why it was refused.
	/// </summary>
	public static string Tap(string path)
	{
		CGameLogic game = CGameLogic.GetInstance();
		GameObject[] blockers = { game._InputBlocker, game._Chartboost._InputBlocker, game._GameScreen._InputBlocker };
		if(blockers.Any(b => b != null && b.activeInHierarchy))
			return "refused: input is blocked";
		List<GameObject> named = EngineHost.Objects.Where(go => ("/" + Path(go)).EndsWith("/" + path)).ToList();
		if(named.Count == 0)
			return "refused: nothing is named " + path;
		List<GameObject> shown = named.Where(go => go.activeInHierarchy).ToList();
		if(shown.Count == 0)
			return "refused: " + path + " is hidden";
		List<GameObject> touchable = shown.Where(go => go.collider2D != null && go.collider2D.enabled).ToList();
		if(touchable.Count == 0)
			return "refused: " + path + " takes no touch now";
		GameObject target = touchable.FirstOrDefault(go => Under(go, game._CurrentScreen.transform))
			?? touchable.FirstOrDefault(OnScreen) ?? touchable[0];
		target.SendMessage("OnTap");
		return null;
	}

	public static bool Type(string text)
	{
		return EngineHost.Type(text);
	}

	public static void Key(KeyCode key)
	{
		EngineHost.PressKey(key);
		EngineHost.Step();
		EngineHost.ReleaseKey(key);
		EngineHost.Step();
	}

	/// <summary>
	/// The current screen's name, then the text meshes and buttons of it (and of the game screen folded
	/// under it) that are active and on screen, in hierarchy order.
	/// </summary>
	public static List<string> Show()
	{
		CGameLogic game = CGameLogic.GetInstance();
		List<string> lines = new List<string> { "screen: " + game._CurrentScreen.name };
		Collect(game._CurrentScreen.transform, lines);
		if(game._CurrentScreen != game._GameScreen)
			Collect(game._GameScreen.transform, lines);
		return lines;
	}

	private static void Collect(Transform t, List<string> lines)
	{
		if(!t.gameObject.activeInHierarchy)
			return;
		FUIButton button = t.GetComponent<FUIButton>();
		TextMesh label = null;
		if(button != null)
		{
			label = button._Label != null ? button._Label : t.GetComponentInChildren<TextMesh>();
			if(OnScreen(t.gameObject))
			{
				string state = t.collider2D == null || !t.collider2D.enabled ? " (off)" : "";
				FUICheckbox box = button as FUICheckbox;
				if(box != null)
					state += box._Checked ? " (checked)" : " (unchecked)";
				string text = label == null ? "" : label.gameObject.activeInHierarchy ? " " + label.text : " _";
				lines.Add("[" + t.name + "]" + state + text);
			}
		}
		CSlideButton slide = t.GetComponent<CSlideButton>();
		if(slide != null && OnScreen(t.gameObject))
			lines.Add("[" + t.name + "] " + (slide._Knob.localPosition == slide._OnPosition ? "on" : "off"));
		TextMesh mesh = t.GetComponent<TextMesh>();
		if(mesh != null && button == null && !string.IsNullOrEmpty(mesh.text) && OnScreen(t.gameObject))
			lines.Add(t.name + ": " + mesh.text.Replace("\n", " / "));
		foreach(Transform child in t)
		{
			if(label == null || child != label.transform)
				Collect(child, lines);
		}
	}

	public static bool OnScreen(GameObject go)
	{
		Vector3 p = go.transform.position;
		return p.x >= 0 && p.x <= 640 && p.y <= 0 && p.y >= -640f / Camera.main.aspect;
	}

	private static bool Under(GameObject go, Transform ancestor)
	{
		for(Transform t = go.transform; t != null; t = t.parent)
		{
			if(t == ancestor)
				return true;
		}
		return false;
	}

	private static string Path(GameObject go)
	{
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}
}
