using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved state. A new player starts on level 1 with no coins, music on and a full
/// invite bank.
/// </summary>
[Serializable]
public class CPlayer
{
	public int			_Progress = 1;
	public int			_Coins;
	public int			_InviteBank = 50;
	public int			_NoAdShown;

	public bool			_AdFree;
	public bool			_RateDone;
	public bool			_FacebookActive;
	public bool			_FinishedLastLevel;
	public bool			_OnNext;
	public bool			_SawTutorial;
	public bool			_LettersExposed;
	public bool			_EyeUsed;
	public bool			_NotifyRegistered;
	public bool			_MusicEnabled = true;
	public bool			_LikeDone;
	public bool			_TweetAppDone;
	public bool			_FollowDone;

	/// <summary>
	/// The current level's keyboard: labels by key, decoy keys, and keys removed by the hint.
	/// </summary>
	public List<string>	_KeyboardLabels = new List<string>();
	public List<int>	_RandomKeys = new List<int>();
	public List<int>	_RemovedKeyIndices = new List<int>();
}
