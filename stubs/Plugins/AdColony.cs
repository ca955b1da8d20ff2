// Stand-in for the AdColony video SDK: rewarded videos for the zones in data/adcolony.json, played over a second of game time.
using System;
using Newtonsoft.Json.Linq;

public static class AdColony
{
	public static Action<bool> OnVideoFinished;
	public static Action<bool, string, int> OnV4VCResult;

	public static void Configure(string version, string appId, string[] zoneIds)
	{
		Console.WriteLine("[AdColony] configure " + appId + " zones " + string.Join(",", zoneIds));
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return GetReward(zoneId) != null;
	}

	public static void OfferV4VC(bool showPopup, string zoneId)
	{
		ShowV4VC(showPopup, zoneId);
	}

	public static void ShowV4VC(bool showPopup, string zoneId)
	{
		JToken reward = GetReward(zoneId);
		Console.WriteLine("[AdColony] playing video for zone " + zoneId);
		// The stub plays no ad, unlike the SDK, which plays a video. After a second of game time
		// the callbacks fire with the reward from adcolony.json, or with false when the zone has
		// none.
		PluginRunner.Later(1f, delegate
		{
			bool shown = reward != null;
			string name = shown ? (string)reward["name"] : string.Empty;
			int amount = shown ? (int)reward["amount"] : 0;
			Console.WriteLine(shown ? "[AdColony] video finished, reward " + amount + " " + name : "[AdColony] no video for zone " + zoneId);
			if(OnVideoFinished != null) OnVideoFinished(shown);
			if(OnV4VCResult != null) OnV4VCResult(shown, name, amount);
		});
	}

	private static JToken GetReward(string zoneId)
	{
		JObject zones = PluginRunner.ReadData("adcolony.json");
		return zones != null ? zones[zoneId] : null;
	}
}
