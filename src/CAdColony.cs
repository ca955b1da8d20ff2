/*
 * Wraps rewarded video ads for one ad zone: Awake hands two handlers to the ad library and
 * configures it, PlayV4VCAd shows an ad only when the zone reports one ready, and the handlers
 * pass results to subscribers through two events.
 */
using UnityEngine;

public class CAdColony : MonoBehaviour {
	private string zoneID     = "YOUR_ADCOLONY_ZONE_ID";
	private string appID      = "YOUR_ADCOLONY_APP_ID";
	
	public event System.Action<bool> _VideoFinishedEvent;
	public event System.Action<Reward> _VideoResultEvent;

	void Awake()
	{
		AdColony.OnVideoFinished = OnVideoFinished;
		AdColony.OnV4VCResult = OnV4VCResult;
		AdColony.Configure("1.2", appID, new string[]{zoneID});
	}
	
	public bool isAvailable()
	{
		return AdColony.IsV4VCAvailable(zoneID);
	}

	public void PlayV4VCAd()
	{
		// Both flags are fixed at false, so the ShowV4VC branch runs, without a pre-popup.
		bool useConfirmDialog = false;
		bool userPrepopup = false;
		
		if (AdColony.IsV4VCAvailable(zoneID))
		{
			Debug.Log("Play AdColony V4VC Ad");
			if(useConfirmDialog)
			{
				AdColony.OfferV4VC(userPrepopup, zoneID);
			}
			else
			{
				AdColony.ShowV4VC(userPrepopup, zoneID);
			}
		}
		else
		{
			Debug.Log("V4VC Ad Not Available");
		}
	}

	void OnVideoFinished(bool adShown)
	{
		Debug.Log("On Video Finished");
		// Skips raising the event when nobody has subscribed.
		if(_VideoFinishedEvent != null) {
			_VideoFinishedEvent(adShown);
		}
	}
	
	void OnV4VCResult(bool success, string name, int amount)
	{
		if(success)
		{
			Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
			
			if(_VideoResultEvent != null) {
				_VideoResultEvent(new Reward(name, amount));
			}
		}
		else
		{
			// Failure reaches subscribers as a null Reward, so handlers must check for null.
			Debug.LogWarning("V4VC FAILED!");
			if(_VideoResultEvent != null) {
				_VideoResultEvent(null);
			}
		}		
	}
}
