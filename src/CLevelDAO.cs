using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Levels from the resource levels.json.
/// </summary>
public class CLevelDAO : MonoBehaviour
{
	private List<CLevel> levels;

	public int _LevelCount
	{
		get { return levels.Count; }
	}

	public void Init()
	{
		TextAsset asset = Resources.Load("levels") as TextAsset;
		levels = JObject.Parse(asset.text).GetList<CLevel>("levels");
	}

	/// <summary>
	/// Level numbers start at 1.
	/// </summary>
	public CLevel GetLevel(int number)
	{
		return levels[number - 1];
	}
}
