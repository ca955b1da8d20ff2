/*
 * Plays the game's sound effects and menu music through two audio sources. Each static play call
 * picks its clip from the woken instance. Effects are one-shots that may overlap. Music is one
 * looping track whose mute flag turns it on and off.
 */
using UnityEngine;
using System;

/// <summary>
/// Plays the game's sounds through one effects source and one music source. The static calls do
/// nothing until an instance has woken.
/// </summary>
public class CAudioManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the instance that wakes last is the one used.
	/// </summary>
	private static CAudioManager	_Instance;

	public AudioSource	_Effects;
	public AudioSource	_Music;

	public AudioClip	_MenuClick;
	public AudioClip	_KeyTap;
	public AudioClip	_LetterTap;
	public AudioClip	_Wrong;
	public AudioClip	_Correct;
	public AudioClip	_LevelWin;
	public AudioClip	_FinalLevelWin;
	public AudioClip	_CoinEffect;
	public AudioClip	_Next;
	public AudioClip	_Cheat;
	public AudioClip	_MenuTrack;

	private void Awake()
	{
		_Instance = this;
	}

	public static void PlayMenuClick()
	{
		PlayEffect(m => m._MenuClick);
	}

	public static void PlayKeyTap()
	{
		PlayEffect(m => m._KeyTap);
	}

	public static void PlayLetterTap()
	{
		PlayEffect(m => m._LetterTap);
	}

	public static void PlayWrong()
	{
		PlayEffect(m => m._Wrong);
	}

	public static void PlayCorrect()
	{
		PlayEffect(m => m._Correct);
	}

	public static void PlayLevelWin()
	{
		PlayEffect(m => m._LevelWin);
	}

	public static void PlayFinalLevelWin()
	{
		PlayEffect(m => m._FinalLevelWin);
	}

	public static void PlayCoinEffect()
	{
		PlayEffect(m => m._CoinEffect);
	}

	public static void PlayNext()
	{
		PlayEffect(m => m._Next);
	}

	public static void PlayCheat()
	{
		PlayEffect(m => m._Cheat);
	}

	public static void EnableMusic()
	{
		if(_Instance != null)
		{
			// Mute only silences the music, so unmuting resumes the track wherever it is.
			_Instance._Music.mute = false;
		}
	}

	public static void MuteMusic()
	{
		if(_Instance != null)
		{
			_Instance._Music.mute = true;
		}
	}

	/// <summary>
	/// Starts the menu track from its beginning and loops it.
	/// </summary>
	public static void PlayMenuTrack()
	{
		if(_Instance != null)
		{
			_Instance._Music.clip = _Instance._MenuTrack;
			_Instance._Music.loop = true;
			// Play restarts the clip even if it is already playing.
			_Instance._Music.Play();
		}
	}

	private static void PlayEffect(Func<CAudioManager, AudioClip> clip)
	{
		if(_Instance != null)
		{
			// The selector reads the clip from the instance, so static callers need no reference
			// to it.
			_Instance._Effects.PlayOneShot(clip(_Instance));
		}
	}
}
