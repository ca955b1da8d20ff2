// Stand-in for the plugins' native side: reads the services' data and calls back on later frames.
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

internal class PluginRunner : MonoBehaviour
{
	private static PluginRunner runner;

	/// <summary>
	/// Reads a data file from the STUBS_DATA folder, else from data/ beside the program; null when absent.
	/// </summary>
	public static JObject ReadData(string fileName)
	{
		string folder = Environment.GetEnvironmentVariable("STUBS_DATA");
		if(string.IsNullOrEmpty(folder))
		{
			folder = Path.Combine(AppContext.BaseDirectory, "data");
		}
		string path = Path.Combine(folder, fileName);
		return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
	}

	/// <summary>
	/// Runs the action after some game time, never inside the call. The runner's object is made
	/// again when an unloaded scene took it.
	/// </summary>
	public static void Later(float seconds, Action action)
	{
		if(runner == null)
		{
			runner = new GameObject("PluginRunner").AddComponent<PluginRunner>();
		}
		runner.StartCoroutine(Wait(seconds, action));
	}

	private static IEnumerator Wait(float seconds, Action action)
	{
		yield return null;
		yield return new WaitForSeconds(seconds);
		action();
	}
}
