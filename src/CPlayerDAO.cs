using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps the player as JSON in player.json in the persistent data folder.
/// </summary>
public class CPlayerDAO : MonoBehaviour
{
	private string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "player.json"); }
	}

	public CPlayer Load()
	{
		if(!File.Exists(FilePath))
		{
			return new CPlayer();
		}
		return JsonConvert.DeserializeObject<CPlayer>(File.ReadAllText(FilePath));
	}

	public void Save(CPlayer player)
	{
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(player, Formatting.Indented));
	}
}
