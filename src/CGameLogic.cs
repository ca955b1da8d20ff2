/*
 * Acts as the central singleton that owns every UI screen, the saved player record and the
 * platform services, and switches screens either directly or through a fold animation. Awake
 * registers the instance, sizes the fold camera's render texture, loads the player, deactivates
 * all screens, prepares the game screen and services, then activates the starting screen. Each
 * fold method records which screen moves and its start and end offsets. Update then moves that
 * screen by the animator's progress each frame, and OnFoldCompleted snaps it to the end offset and
 * makes the target current. OnResize recomputes the transition distance that the animator and drag
 * components share.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGameLogic : MonoBehaviour, IFUICameraListener
{
	public enum EColorSchemeType
	{
		Music,
		Movie,
		People,
		Final,
	}

	/// <summary>
	/// Set in Awake and again in OnResize; GetInstance logs an error but still returns null if it
	/// is read before either runs.
	/// </summary>
	private static CGameLogic	_Instance;

	public List<CBaseScreen>	_Screens;
	public CFacebook			_Facebook;
	public GameObject			_InputBlocker;
	public CScreenDragUpdater	_ScreenDragUpdater;

	public CFriendsScreen		_FriendsScreen;
	public CGameScreen			_GameScreen;
	public CHintsScreen			_HintsScreen;
	public CInfoScreen			_InfoScreen;
	public CMenuScreen			_MenuScreen;
	public CSettingsScreen		_SettingsScreen;
	public CShopScreen			_ShopScreen;
	public CThumbsScreen		_ThumbsScreen;

	/// <summary>
	/// The inspector value is the starting screen that Awake activates.
	/// </summary>
	public CBaseScreen			_CurrentScreen;

	public CFoldAnimator		_FoldAnimator;
	/// <summary>
	/// The fold target becomes current when the fold completes, while the animated screen is the
	/// one whose position moves; these can be different screens.
	/// </summary>
	private CBaseScreen			_FoldTarget;
	private CBaseScreen			_FoldAnimatedScreen;
	/// <summary>
	/// Each vector holds (start, end) for one axis, not an x/y point: Update lerps from .x to .y by
	/// the animator's progress.
	/// </summary>
	private Vector2				_FoldMovementX;
	private Vector2				_FoldMovementY;

	public List<CColorScheme>	_ColorSchemes;
	
	// Singleton scripts
	public CPlayer				_Player;
	public CPlayerDAO			_PlayerDAO;
	public CEtcetera			_Etcetera;
	public CInApps				_InApps;
	public CChartboost			_Chartboost;
	public CBackendHelper		_BackendHelper;
	public CAdColony			_AdColony;
	public CPushNotifications	_PushNotifications;
	public CGameAnimator		_Animator;

	public float				_GameScreenTransition;

	public static CGameLogic GetInstance()
	{
		if(_Instance == null)
		{
			Debug.LogError("CGameLogic instance is null!");
		}
		return _Instance;
	}

	private void Awake()
	{
		_Instance = this;
		Application.targetFrameRate = 60;
		
		if(SceneLoader._IsHires)
		{
			// The fold animator's camera renders into a square texture, 2048 on hires devices and
			// 1024 otherwise.
			_FoldAnimator._ScreenTexture.camera.targetTexture = new RenderTexture(2048, 2048, 24);
		}
		else
		{
			_FoldAnimator._ScreenTexture.camera.targetTexture = new RenderTexture(1024, 1024, 24);
		}
		
		_Player = _PlayerDAO.Load();
		
		foreach(CBaseScreen screen in _Screens)
		{
			screen.Deactivate();
		}
		
		_GameScreen.gameObject.SetActive(true);
		_GameScreen.InitScreen();
		
		_FoldAnimator._OnCompleted += OnFoldCompleted;
		
		
		_Facebook.InitializeEvent += OnFacebookInit;
		try
		{
			_Facebook.Initialize();
		}
		catch(System.Exception exc)
		{
			Debug.LogError(string.Format("Facebook Exception!\n{0}\n{1}", exc.GetType(), exc.Message));
		}
		
		// Here the argument equals _CurrentScreen, so ChangeScreen deactivates it and then
		// activates it again.
		ChangeScreen(_CurrentScreen);

		_InApps.GetProductListEvent += _ShopScreen.OnProductList;
		_InApps.PurchaseEvent += _ShopScreen.OnPurchase;

		Debug.Log("Initializing In Apps");
		_InApps.Init();

		_Etcetera.RatedApp += _ShopScreen.OnRated;
	}

	private void OnFacebookInit(bool isInit)
	{
		// A player marked Facebook-active without a live login after a successful init has the
		// flag cleared; the handler then unsubscribes so it runs only once.
		if(isInit && _Player._FacebookActive)
		{
			if(!_Facebook.IsLoggedIn)
			{
				_Player._FacebookActive = false;
			}
		}

		_Facebook.InitializeEvent -= OnFacebookInit;
	}

	private void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			Debug.Log("Saving player");
			SavePlayer();
		}

		// On pause, notifications are scheduled only while the last level is unfinished; on resume
		// they are always removed.
		if(paused && !_Player._FinishedLastLevel)
		{
			_PushNotifications.ScheduleIconicLocals();
		}
		else if(!paused)
		{
			_PushNotifications.RemoveLocalNotifications();
		}
	}

	private void OnApplicationQuit()
	{
		// Notifications are rebuilt only for an unfinished last level, and the player is saved
		// after every screen has been deactivated.
		if(!_Player._FinishedLastLevel)
		{
			_PushNotifications.RemoveLocalNotifications();
			_PushNotifications.ScheduleIconicLocals();
		}

		foreach(CBaseScreen screen in _Screens)
		{
			screen.Deactivate();
		}
		Debug.Log("Saving player");
		SavePlayer();
	}

	public void SavePlayer()
	{
		_PlayerDAO.Save(_Player);
	}

	/// <summary>
	/// A null screen is allowed: the current one is deactivated and _CurrentScreen becomes null.
	/// </summary>
	private void ChangeScreen(CBaseScreen screen)
	{
		if(_CurrentScreen != null)
		{
			_CurrentScreen.Deactivate();
		}
		if(screen != null)
		{
			screen.Activate();
		}
		_CurrentScreen = screen;
	}

	public void EnterScreen(CBaseScreen screen, bool back = false)
	{
		// Back navigation leaves _FromScreen as it was, so the context screen keeps the screen it
		// originally came from.
		if(!back)
		{
			IContextScreen contextScreen = screen as IContextScreen;
			if(contextScreen != null)
			{
				contextScreen._FromScreen = _CurrentScreen;
			}
		}
		ChangeScreen(screen);
	}

	public void EnterFriends()
	{
		EnterScreen(_FriendsScreen);
	}

	public void EnterGame()
	{
		EnterScreen(_GameScreen);
	}

	public void EnterHints()
	{
		EnterScreen(_HintsScreen);
	}

	public void EnterInfo()
	{
		EnterScreen(_InfoScreen);
	}

	public void EnterMenu()
	{
		EnterScreen(_MenuScreen);
	}

	public void EnterSettings()
	{
		EnterScreen(_SettingsScreen);
	}

	public void EnterShop()
	{
		EnterScreen(_ShopScreen);
	}

	public void EnterThumbs()
	{
		EnterScreen(_ThumbsScreen);
	}

	public void BlockInput(bool block)
	{
		_InputBlocker.SetActive(block);
	}

	public void FoldInVertical(CBaseScreen to)
	{
		_FoldMovementX = Vector2.zero;
		// With a transition of 773.3, the target moves on Y from -773.3 to 0 while X stays 0.
		_FoldMovementY = new Vector2(-_GameScreenTransition, 0);
		_FoldTarget = to;
		_FoldAnimatedScreen = to;

		_FoldAnimator.Fold(EFoldDirection.VERTICAL_IN, _GameScreenTransition, true);
		_CurrentScreen.gameObject.SetActive(false);
	}

	public void FoldOutVertical(CBaseScreen to)
	{
		_FoldMovementX = Vector2.zero;
		_FoldMovementY = new Vector2(0, -_GameScreenTransition);
		_FoldTarget = to;
		_FoldAnimatedScreen = _CurrentScreen;
		
		// Fold is called while the target is active and the current screen inactive; afterwards
		// the target is hidden again until OnFoldCompleted makes it current.
		_CurrentScreen.gameObject.SetActive(false);
		_FoldTarget.gameObject.SetActive(true);
		_FoldAnimator.Fold(EFoldDirection.VERTICAL_OUT, _GameScreenTransition, true);

		_CurrentScreen.gameObject.SetActive(true);
		_FoldTarget.gameObject.SetActive(false);
	}

	public void FoldInHorizontal(CBaseScreen to, bool NextLevel = false)
	{
		IContextScreen contextScreen = to as IContextScreen;
		if(contextScreen != null)
		{
			contextScreen._FromScreen = _CurrentScreen;
		}
		// X moves from 640, the view width also used in OnResize, to 0, sliding the target in.
		_FoldMovementX = new Vector2(640, 0);
		_FoldMovementY = Vector2.zero;
		_FoldTarget = to;
		_FoldAnimatedScreen = to;
		
		if(NextLevel)
		{
			_FoldAnimator.Fold(EFoldDirection.HORIZONTAL_IN, _GameScreenTransition, false);
		}
		else
		{
			_FoldAnimator.Fold(EFoldDirection.HORIZONTAL_IN, _GameScreenTransition, true);
		}
		
		// When the target is already the current screen, no objects are swapped.
		if(!_CurrentScreen.Equals(_FoldAnimatedScreen))
		{
			_CurrentScreen.gameObject.SetActive(false);
			_FoldAnimatedScreen.gameObject.SetActive(true);
		}
	}

	public void FoldOutHorizontal(CBaseScreen to)
	{
		// The current screen slides from 0 out to 640.
		_FoldMovementX = new Vector2(0, 640);
		_FoldMovementY = Vector2.zero;
		_FoldTarget = to;
		_FoldAnimatedScreen = _CurrentScreen;
		
		_CurrentScreen.gameObject.SetActive(false);
		_FoldTarget.gameObject.SetActive(true);
		_FoldAnimator.Fold(EFoldDirection.HORIZONTAL_OUT, _GameScreenTransition, true);
		
		_CurrentScreen.gameObject.SetActive(true);
		_FoldTarget.gameObject.SetActive(false);
	}

	private void OnFoldCompleted()
	{
		// Uses each axis's end value, so the screen lands exactly even if the last Update saw
		// progress below 1.
		_FoldAnimatedScreen.transform.localPosition = _FoldAnimatedScreen.transform.localPosition.WithXY(_FoldMovementX.y, _FoldMovementY.y);
		ChangeScreen(_FoldTarget);
	}

	private void Update()
	{
		if(_FoldAnimator.Folding())
		{
			_FoldAnimatedScreen.transform.localPosition = _FoldAnimatedScreen.transform.localPosition.WithXY(Mathf.Lerp(_FoldMovementX.x, _FoldMovementX.y, _FoldAnimator._Progress), Mathf.Lerp(_FoldMovementY.x, _FoldMovementY.y, _FoldAnimator._Progress));
		}

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Chartboost gets the back key first; if it handles it, nothing else happens.
			if(Chartboost.CBBinding.onBackPressed())
			{
				return;
			}

			// Back on the game screen quits the app; any other screen handles back itself.
			if(_CurrentScreen == _GameScreen)
			{
				Application.Quit();
			}
			else
			{
				_CurrentScreen.OnBack();
			}
		}
	}

	public void SetColorScheme(EColorSchemeType type)
	{
		// The first scheme of the matching type is applied; the thumbs screen is not recolored,
		// and no match only logs an error.
		foreach(CColorScheme scheme in _ColorSchemes)
		{
			if(scheme._Type == type)
			{
				_FriendsScreen.SetColorScheme(scheme);
				_GameScreen.SetColorScheme(scheme);
				_HintsScreen.SetColorScheme(scheme);
				_InfoScreen.SetColorScheme(scheme);
				_MenuScreen.SetColorScheme(scheme);
				_SettingsScreen.SetColorScheme(scheme);
				_ShopScreen.SetColorScheme(scheme);
				return;
			}
		}
		Debug.LogError("No color scheme found");
	}

	public void UpdateInfoScreen(CLevel level)
	{
		_InfoScreen.UpdateInfo(level);
	}

	public void OnResize()
	{
		_Instance = this;
		
		// The height of a 640-wide view, minus 80, capped at 880. At aspect 0.75 this is
		// 853.3 - 80 = 773.3; at 0.5625 it is 1057.8 - 80, so the cap gives 880.
		_GameScreenTransition = Mathf.Min(880, 640 / Camera.main.aspect - 80);
		// The same distance drives the animator height and the vertical drag movements, matching
		// the vectors built by FoldInVertical and FoldOutVertical.
		_FoldAnimator._Height = _GameScreenTransition;

		foreach(CBaseScreen s in _Screens)
		{
			foreach(CScreenDrag drag in s.GetComponents<CScreenDrag>())
			{
				// Drags with horizontal directions keep their existing movement.
				if(drag._FoldDirection == EFoldDirection.VERTICAL_IN)
				{
					drag._Movement = new Vector2(-_GameScreenTransition, 0);
				}
				else if(drag._FoldDirection == EFoldDirection.VERTICAL_OUT)
				{
					drag._Movement = new Vector2(0, -_GameScreenTransition);
				}
			}
		}
		
		// Each screen's own resize runs after the drag movements have been updated.
		foreach(CBaseScreen s in _Screens)
		{
			s.OnResize();
		}
	}
}
