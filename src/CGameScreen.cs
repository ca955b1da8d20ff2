/*
 * Runs the main guessing screen: each level shows an icon and category, one or two rows of blank
 * letter slots, and a keyboard whose keys hold the answer's letters plus random decoys. InitScreen
 * picks the level from saved player progress, and LoadLevel and LoadData build the slots, keyboard
 * and colours. A key press flies a letter into the lowest empty slot, and once every slot is
 * filled the answer is checked. A correct answer goes through ShowWinPanel, which advances and
 * saves progress, flies a reward coin to the counter and, on Next, shows an interstitial before
 * folding to the next level. Hint use is saved on the player so LoadData can reapply it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System;

public class CGameScreen : CBaseScreen 
{
	public CLevelDAO            _LevelData;

	public GameObject           _LetterPrefab;
	public GameObject           _KeyTextPrefab;
	public GameObject           _FlightAnimatorPrefab;

	public FUISolidSprite       background;

	private CColorScheme        _currentScheme;

	public CNotifyForm          _NotifyForm;
	public FUIButton            _NotifyButton;

	public FUIButton            _ThumbsButton;
	public FUICheckbox          _Eye;

	public GameObject           _ProgressPanel;
	private Vector3             progressPanelStartPos;

	public GameObject           _CoinIndicator;
	public GameObject           _CoinIcon;
	private Vector3             coinIconStartPos;
	public TextMesh             _CoinsLabel;
	private Vector3             coinsLabelStartPos;
	public GameObject           _LevelIndicator;
	public TextMesh             _Level;
	public FUISprite[]          _ProgressBar;
	public FUIButton            _Menu;
	public FUIButton            _MenuBack;

	public TextMesh             _TypeLabel;
	public GameObject           _Icon;
	/// <summary>
	/// Row lists hold every cell widget of their grid, gaps and pre-filled letters included;
	/// _Letters holds only the slots the player must fill, in reading order, so _Letters[k]._Index
	/// is k.
	/// </summary>
	private List<CGuessLetterGUI>
								_LettersFirstRow = new List<CGuessLetterGUI>();
	private List<CGuessLetterGUI> 
								_LettersSecondRow = new List<CGuessLetterGUI>();
	private List<CGuessLetterGUI> 
								_Letters = new List<CGuessLetterGUI>();
	/// <summary>
	/// Indices into _Letters of the empty slots, kept sorted ascending so a key press always fills
	/// the leftmost blank.
	/// </summary>
	private List<int>           _UnsetLetters = new List<int>();
    public FUIEditorGrid        _LetterGridFirstRow;
	public FUIEditorGrid        _LetterGridSecondRow;
	/// <summary>
	/// Row start positions are captured once in InitScreen; PopulateLetters resets to them before
	/// CenterRow shifts a row, because CenterRow adds offsets and would otherwise drift on every
	/// load.
	/// </summary>
	private Vector3             firstRowStartPos;
	private Vector3             secondRowStartPos;
	private Color               letterDefaultColor = new Color(1.0f, 1.0f, 1.0f);
	/// <summary>
	/// Standard cells pair with a 10-column grid and narrow cells with a 14-column grid; CenterRow
	/// and PopulateLetters rely on that pairing.
	/// </summary>
	private int                 cellWidthStandard = 60;
	private int                 cellWidthNarrow = 42;
	private Color               peopleFaded = new Color(0.54f, 1.0f, 0.92f, 0.5f);
	private Color               finalFaded =  new Color(0.26f, 0.23f, 0.21f, 0.5f);
	private Color               helpButtonsDisabledColor = new Color(0, 0, 0, 0.1f);
	
	public GameObject           _BottomPanel;
	public FUIButton            _AskFacebookButton;
	public TextMesh             _AskFacebookLabel;
	public FUIButton            _UseHintButton;
	public TextMesh             _UseHintLabel;

	public CKeyboardLetterGUI[] _Keyboard;
	/// <summary>
	/// Keys whose labels are filler rather than answer letters; HintRemoveLetters hides these, and
	/// their indices are mirrored in the player's _RandomKeys.
	/// </summary>
	private List<CKeyboardLetterGUI> 
								randomKeys;
	public GameObject           _KeyboardPanel;

	public GameObject           _NextPanel;
	public FUIButton            _NextButton;
	public FUIButton            _SeeAllButton;
	public GameObject           _PlusCoin;
	private Vector3             plusCoinStartPos;
	public GameObject           _PlusOne;
	public GameObject           _PlusThirty;
	public FUIButton            _Info;

	public FUISpriteBase        _PlusCoinSprite;
	public Color                _PlusCoinColor;
	public Color                _PlusCoinFlyColor;

	public GameObject           _InputBlocker;
	public GameObject           _FoldDrag;

	public GameObject           _IconLayout;
	public GameObject           _TypeLayout;
	public float                _TypeLayoutMultiplier = 0.25f;
	public GameObject           _LettersLayout;
	public float                _LettersLayoutMultiplier = 0.25f;
	public GameObject           _InfoLayout;

	/// <summary>
	/// Level currently shown, which can be lower than the player's progress when an already solved
	/// level is replayed.
	/// </summary>
	private int                 levelNo = 1;
	/// <summary>
	/// True while a solved level's answer is hidden by the eye toggle; LoadLevel keeps it across
	/// loads of solved levels and clears it for unsolved ones.
	/// </summary>
	private bool                hidden;
	private CLevel              currentLevel;
	private string              lettersString;
	private bool                levelLoaded;
	private int                 wrongTries;
	private bool                showingTutorial;
	private bool                keyboardRestored;
	/// <summary>
	/// Letter flights still running; while above zero the thumbs and menu colliders stay off and
	/// OnHint does nothing.
	/// </summary>
	private int                 runningKeyPressCoroutines;
	private bool                inKeypressCritical;
	private bool                startedAnimating;
	/// <summary>
	/// False only between ShowWinPanel awarding a coin and the coin finishing its flight; OnNext
	/// and Deactivate use it to decide whether the flight must be restarted or stopped.
	/// </summary>
	private bool                coinFlown;
	/// <summary>
	/// Blocks repeat taps on Next, and tells OnContinueNext whether to move on or just show the
	/// info button.
	/// </summary>
	private bool                nextPressed;
	/// <summary>
	/// Running count of guessable slots across both rows while FillLetterRow builds them;
	/// PopulateLetters resets it to zero.
	/// </summary>
	private int                 letterIndex;

	/// <summary>
	/// Places the icon, type label and letter rows vertically for the current aspect ratio. On a
	/// 640x1136 screen the height is 1136, spare height 819 and extra height 0, so topElement is
	/// 395, boardLayout 186 and bottomLayout min(784, 695) = 695. On 640x960 these become 323, 114
	/// and min(608, 623) = 608. Results are negated because the layouts move downward from the top.
	/// </summary>
	public override void OnResize()
	{
		base.OnResize();
		float topBar = 60f;
		float bottomBar = 257f;
		float playBoard = 400f + 80f;
		float totalHeightAvailable = 640.0f / Camera.main.aspect;
		float spareHeight = totalHeightAvailable - topBar - bottomBar;

		//The space you get back on 16:9 screens. 
		float remappedSpareHeight = Mathf.Max(0, totalHeightAvailable - 1136.0f);

		float topElement = (int)(topBar + 0.41f * spareHeight);
		// The type label sits 209 above the icon position but never closer than 100 to the top;
		// any height beyond 1136 pulls it further up by _TypeLayoutMultiplier.
		float boardLayout = Mathf.Max(100, topElement - 209.0f - (int)(_TypeLayoutMultiplier * remappedSpareHeight));
		// The letter rows sit five eighths of the board below the icon, plus a share of the extra
		// height, but never less than 95 above the bottom bar.
		float bottomLayout = Mathf.Min(totalHeightAvailable - bottomBar - 95.0f, 
			topElement + playBoard * 5f/8f + (int)(_LettersLayoutMultiplier * remappedSpareHeight));

		_IconLayout.gameObject.transform.localPosition = _IconLayout.gameObject.transform.localPosition.WithY(-topElement);
		_TypeLayout.gameObject.transform.localPosition = _TypeLayout.gameObject.transform.localPosition.WithY(-boardLayout);
		_LettersLayout.gameObject.transform.localPosition = _LettersLayout.gameObject.transform.localPosition.WithY(-bottomLayout);
	}

	void Awake() 
	{	
		MirrorStatusBarElement(_ThumbsButton.gameObject);
		MirrorStatusBarElement(_Eye.gameObject);
		MirrorStatusBarElement(_Menu.gameObject);
		MirrorStatusBarElement(_MenuBack.gameObject);
	}
	
	/// <summary>
	/// Flips an element across the 640-wide screen, so x = 40 becomes 600, and negates its
	/// collider's centre x so the touch area flips with it.
	/// </summary>
	private void MirrorStatusBarElement(GameObject element)
	{
		element.gameObject.transform.localPosition = element.gameObject.transform.localPosition.WithX(640.0f 
		                                                                                              - element.gameObject.transform.localPosition.x);
		element.gameObject.GetComponent<BoxCollider2D>().center = 
			new Vector2(-element.gameObject.GetComponent<BoxCollider2D>().center.x,
			            element.gameObject.GetComponent<BoxCollider2D>().center.y);
	}

    /// <summary>
    /// Must run before the screen is used: it initialises level data, records the start positions
    /// that UpdateCoins and PopulateLetters later restore, and loads the first level to show.
    /// </summary>
    public void InitScreen()
	{
		_LevelData.Init();
		progressPanelStartPos = _ProgressPanel.transform.localPosition;
		coinIconStartPos = _CoinIcon.transform.localPosition;
		coinsLabelStartPos = _CoinsLabel.transform.localPosition;
		firstRowStartPos = _LetterGridFirstRow.transform.localPosition;
		secondRowStartPos = _LetterGridSecondRow.transform.localPosition;
		plusCoinStartPos = _PlusCoin.transform.localPosition;
		_PlusThirty.SetActive(false);


		// Clears the finished-last-level flag once more levels exist than the player's progress.
		if(_GameLogic._Player._FinishedLastLevel && _GameLogic._Player._Progress < _LevelData._LevelCount)
		{
			_GameLogic._Player._FinishedLastLevel = false;
		}
		
		// progress is beyond the last level
		if(_GameLogic._Player._Progress > _LevelData._LevelCount)
		{
			_GameLogic._ThumbsScreen.FillGrid(_LevelData);
			LoadLevel(_LevelData._LevelCount);
		}
		// on the normal screen, so load current level
		else if(!_GameLogic._Player._OnNext)
		{
			_GameLogic._ThumbsScreen.FillGrid(_LevelData);
			LoadLevel(_GameLogic._Player._Progress);
		}
		// coming from the win screen from last level AKA actual level would be: progress - 1
		else {
			// The player was left on a win panel, so progress already counts the solved level. It
			// is lowered while the thumbs grid is filled so that level shows as the newest, and
			// IncrementPlayer(false) in finally restores it without another coin or analytics
			// event. LoadLevel then takes its on-next path.
			try {
				_GameLogic._Player._Progress--;
				_GameLogic._ThumbsScreen.FillGrid(_LevelData);
			} finally {
				IncrementPlayer(false);
			}
			LoadLevel(_GameLogic._Player._Progress - 1);
		}

		// First launch on level 1 auto-plays the answer; showingTutorial later makes the win award
		// 30 coins instead of 1.
		if(!_GameLogic._Player._SawTutorial && _GameLogic._Player._Progress == 1)
		{
			showingTutorial = true;
			StartCoroutine(ShowTutorial());
		}
	}

	public override void Activate()
	{
		base.Activate();
		_FoldDrag.SetActive(true);
		_ThumbsButton.SetEnabled(true);
		_Eye.collider2D.enabled = true;

		CAudioManager.MuteMusic();
	}

	/// <summary>
	/// If the screen is left while the reward coin for the just-solved level has not landed, the
	/// coin is finished at once when its flight is under way, and the flight coroutine is stopped
	/// by name, which works because ShowWinPanel starts it by name.
	/// </summary>
	public override void Deactivate()
	{
		_FoldDrag.SetActive(false);
		_ThumbsButton.SetEnabled(false);
		_Eye.collider2D.enabled = false;

		if(levelNo == _GameLogic._Player._Progress - 1 && !coinFlown)
		{
			if(startedAnimating)
			{
				Debug.Log("Stopping flight animation, coinFlown set to true");
				_GameLogic._Animator.flightRun = false;
				_GameLogic._Animator.popCoinRun = false;
				_PlusCoin.gameObject.SetActive(false);
				UpdateCoins();
				coinFlown = true;
			}

			Debug.Log("Stopping Fly Coin!");
			StopCoroutine("FlyCoinCoroutine");
		}

		base.Deactivate();
	}

	/// <summary>
	/// The screen's vertical offset divided by the transition distance gives t, from 0 when the
	/// screen is in place to 1 when fully folded away. The menu icons rotate by -90 times t; at t 0
	/// only the menu icon shows, at t 1 only the back icon, and in between they cross-fade.
	/// </summary>
	private void Update()
	{
		//Menu Icon Rotation
		_Menu.gameObject.transform.localRotation = Quaternion.Euler(0, 0, (-90) * 
		                                                            this.transform.localPosition.y / -_GameLogic._GameScreenTransition);
		_MenuBack.gameObject.transform.localRotation = Quaternion.Euler(0, 0, (-90) *
		                                                                this.transform.localPosition.y / -_GameLogic._GameScreenTransition);

		if(this.transform.localPosition.y / -_GameLogic._GameScreenTransition <= 0)
		{
			_Menu.gameObject.SetActive(true);
			_MenuBack.gameObject.SetActive(false);
		}
		else if(this.transform.localPosition.y / -_GameLogic._GameScreenTransition >= 1)
		{
			_Menu.gameObject.SetActive(false);
			_MenuBack.gameObject.SetActive(true);
		}
		else 
		{
			_Menu.gameObject.SetActive(true);
			_MenuBack.gameObject.SetActive(true);
			_Menu._Sprite.ChangeColor(_Menu._Sprite._Color.WithAlpha(1.0f - this.transform.localPosition.y / -_GameLogic._GameScreenTransition));
			_MenuBack._Sprite.ChangeColor(_MenuBack._Sprite._Color.WithAlpha(this.transform.localPosition.y / -_GameLogic._GameScreenTransition));
		}
	}

	// thumbs button pressed
	public void OnThumbButton()
	{
		CAudioManager.PlayMenuClick();
		if(_GameLogic._CurrentScreen == this)
		{
			_GameLogic.EnterThumbs();
			this.gameObject.SetActive(false);
		}
	}

	public void OnMenu()
	{
		CAudioManager.PlayMenuClick();
		if(_GameLogic._CurrentScreen == this)
		{
			_GameLogic.FoldOutVertical(_GameLogic._MenuScreen);
		}
		else 
		{
			_GameLogic.FoldInVertical(_GameLogic._GameScreen);
		}
	}

	/// <summary>
	/// Refused while any letter flight is running, so the hints screen never opens with a slot
	/// still being filled.
	/// </summary>
	public void OnHint()
	{
		CAudioManager.PlayMenuClick();
		if(runningKeyPressCoroutines == 0)
		{
			_ThumbsButton.SetEnabled(false);
			_GameLogic.FoldOutVertical(_GameLogic._HintsScreen);
		}
	}

	/// <summary>
	/// When logged in, sends the level with the current keyboard letters, leaving out one matching
	/// label for each key removed by the hint; otherwise it logs in first and OnGameFBLogin
	/// retries.
	/// </summary>
	public void OnAskFacebook()
	{
		CAudioManager.PlayMenuClick();
		if(_GameLogic._Player._FacebookActive && _GameLogic._Facebook.IsLoggedIn)
		{
			string text = string.Empty;

			List<string> keyLabels = new List<string>(_GameLogic._Player._KeyboardLabels);
			Debug.Log("Key Labels " + keyLabels.Count);
			if(_GameLogic._Player._RemovedKeyIndices != null && _GameLogic._Player._RemovedKeyIndices.Count != 0)
			{
				foreach(int key in _GameLogic._Player._RemovedKeyIndices)
				{
					keyLabels.Remove(_Keyboard[key]._Label.text);
				}
			}
			StringBuilder keyboardbuilder = new StringBuilder();

			foreach(string key in keyLabels)
			{
				keyboardbuilder.Append(key);
			}

			_GameLogic._Facebook.AskFacebook(_LevelData.GetLevel(levelNo), text, keyboardbuilder.ToString());
		}
		else 
		{
			_GameLogic._Facebook.LoginEvent += OnGameFBLogin;
			_GameLogic._Facebook.Login();
		}
	}

	/// <summary>
	/// The handler removes itself after one login result, so each failed attempt leaves no handler
	/// behind, and a success calls OnAskFacebook again now that the login check passes.
	/// </summary>
	private void OnGameFBLogin(bool loggedIn)
	{
		if(loggedIn)
		{
			_GameLogic._Player._FacebookActive = true;
			OnAskFacebook();
		}
		_GameLogic._Facebook.LoginEvent -= OnGameFBLogin;
	}

	/// <summary>
	/// A checked eye means the answer is hidden; the eye only reacts on this screen or the thumbs
	/// screen.
	/// </summary>
	public void OnEye(bool isChecked)
	{
		CAudioManager.PlayMenuClick();
		if(_GameLogic._CurrentScreen == this || _GameLogic._CurrentScreen == _GameLogic._ThumbsScreen)
		{
			SetSolutionVisible(!isChecked);
		}
	}
	#region Solution and Notification
	/// <summary>
	/// Hiding shows the bottom panel so hint buttons are visible, stops the eye's blink and records
	/// that the eye was used, so LoadLevel no longer starts the blink.
	/// </summary>
	private void SetSolutionVisible(bool visible)
	{
		if(!visible)
		{
			HideSolution();
			_BottomPanel.SetActive(true);
			

			if(levelNo == _LevelData._LevelCount)
			{
				_NotifyButton.gameObject.SetActive(false);
			}

			hidden = true;
			_Eye.SetChecked(true, false);
			_GameLogic._Animator.blinkRun = false;
			_GameLogic._Player._EyeUsed = true;
		}
		else 
		{
			RevealSolution();
			_BottomPanel.SetActive(false);
			hidden = false;
			_Eye.SetChecked(false, false);

			if(levelNo == _LevelData._LevelCount && !_GameLogic._Player._NotifyRegistered)
			{
				_NotifyButton.gameObject.SetActive(true);
			}
		}
		
	}
	
	public void OnNotify()
	{
		_Icon.SetActive(false);
		_LetterGridFirstRow.gameObject.SetActive(false);
		_NotifyButton.gameObject.SetActive(false);
		_NotifyForm.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Puts every guessable slot into the solved state, in the scheme's icon colour and without
	/// touch; pre-filled cells are not in _Letters and stay as they are.
	/// </summary>
	public void RevealSolution()
	{
		foreach(CGuessLetterGUI letter in _Letters)
		{
			letter._Letter.text = letter._CorrectLetter;
			letter._Letter.color = _currentScheme._Icon;
			letter._Letter.gameObject.SetActive(true);
			letter._Dot.SetActive(false);
			letter.collider2D.enabled = false;
		}
	}
	
	public void HideSolution()
	{
		// Every slot goes back to unset and empty, taking no touch until a key fills it, and its
		// key returns to the keyboard.
		_UnsetLetters = new List<int>();
		foreach(CGuessLetterGUI letter in _Letters)
		{
			letter._Letter.color = letterDefaultColor;
			letter._Letter.gameObject.SetActive(false);
			letter._Dot.SetActive(true);

			letter.collider2D.enabled = false;


			if(letter._Key != null)
			{
				letter._Key.gameObject.SetActive(true);
			}

			_UnsetLetters.Add(letter._Index);
		}
	}
	#endregion

	public void OnInfo()
	{
		CAudioManager.PlayMenuClick();
		_GameLogic.FoldOutVertical(_GameLogic._InfoScreen);
	}

	/// <summary>
	/// Ignored when no slot is empty.
	/// </summary>
	public void OnKeyboardPress(CKeyboardLetterGUI key)
	{
		if(_UnsetLetters.Count != 0 && !inKeypressCritical)
		{
			inKeypressCritical = true;
			CAudioManager.PlayKeyTap();
			runningKeyPressCoroutines++;
			StartCoroutine(OnKeyboardPressCoroutine(key));
		}
	}
	
	/// <summary>
	/// Claims the lowest empty slot before the first yield, so a second press in the same frame
	/// goes to the next slot. A copy of the key's label flies for 0.25 s; after 0.15 s the slot
	/// shows the letter, becomes touchable and remembers its key, so OnLetterPress can return it.
	/// </summary>
	private IEnumerator OnKeyboardPressCoroutine(CKeyboardLetterGUI key)
	{

		CGuessLetterGUI letterWidget = _Letters[_UnsetLetters[0]];
		_UnsetLetters.RemoveAt(0);

		GameObject keyFlyer = Instantiate(_KeyTextPrefab, 
		                                  key._Label.transform.position, Quaternion.identity) as GameObject;
		keyFlyer.GetComponent<TextMesh>().text = key._Label.text;
		keyFlyer.GetComponent<TextMesh>().color = key._Label.color;
		key.gameObject.SetActive(false);

		_ThumbsButton.collider2D.enabled = false;
		_Menu.collider2D.enabled = false;

		inKeypressCritical = false;

		GameObject flightAnimator = Instantiate(_FlightAnimatorPrefab) as GameObject;
		flightAnimator.GetComponent<CFlightAnimator>().Fly(keyFlyer.gameObject, letterWidget.gameObject, 0.25f);

		yield return new WaitForSeconds(0.15f);
		keyFlyer.gameObject.SetActive(false);
		letterWidget._Letter.text = key._Label.text;
		letterWidget._Letter.gameObject.SetActive(true);
		letterWidget._Dot.SetActive(false);
		Destroy(flightAnimator);
		Destroy(keyFlyer);
		letterWidget.collider2D.enabled = true;
		letterWidget._Key = key;

		// Both the empty list and the visible letters are checked, since a slot can leave
		// _UnsetLetters before its letter is shown.
		bool allSet = true;
		foreach(CGuessLetterGUI letter in _Letters)
		{
			if(!letter._Letter.gameObject.activeSelf)
			{
				allSet = false;
			}
		}

		if(_UnsetLetters.Count == 0 && allSet)
		{
			if(CheckSolution())
			{
				OnCorrect();
			}
			else 
			{
				// animate back
				CAudioManager.PlayWrong();
				// Red letters for 0.5 s, then white with touch enabled so any letter can be tapped
				// back.
				SetLetters(Color.red, false);
				_GameLogic._Animator.Wiggle(_Icon);
				yield return new WaitForSeconds(0.5f);
				SetLetters(Color.white, true);

				// if exposed, also reset exposed letters
				if(_GameLogic._Player._LettersExposed)
				{
					int index = GetFirstLetterIndexAfterArticle();
					_Letters[index]._Letter.color = _currentScheme._Icon;
					_Letters[index].collider2D.enabled = false;
					index = _Letters.Count - 1;
					_Letters[index]._Letter.color = _currentScheme._Icon;
					_Letters[index].collider2D.enabled = false;
				}

				// On the current level, the third wrong full answer starts the hint button's
				// attract animation and the count starts over.
				if(++wrongTries == 3 && levelNo == _GameLogic._Player._Progress)
				{
					if(!_GameLogic._Animator.attractRun)
					{
						_GameLogic._Animator.Attract(_UseHintButton.gameObject);
					}
					wrongTries = 0;
				}
			}
		}

		if(--runningKeyPressCoroutines == 0)
		{
			_ThumbsButton.collider2D.enabled = true;
			_Menu.collider2D.enabled = true;
		}
	}

	/// <summary>
	/// Sends a filled slot back to empty and its key back to the keyboard; re-sorting keeps the
	/// next press filling the leftmost blank.
	/// </summary>
	public void OnLetterPress(CGuessLetterGUI letterWidget)
	{
		_UnsetLetters.Add(letterWidget._Index);
		letterWidget._Letter.gameObject.SetActive(false);
		CAudioManager.PlayLetterTap();
		
		letterWidget._Letter.text = ".";
		letterWidget._Dot.SetActive(true);
		letterWidget.collider2D.enabled = false;
		letterWidget._Key.gameObject.SetActive(true);
		_UnsetLetters.Sort();
	}

	/// <summary>
	/// Compares each slot's shown text with its correct letter; with no slots it returns true.
	/// </summary>
	private bool CheckSolution()
	{
		foreach(CGuessLetterGUI letter in _Letters)
		{
			if(letter._Letter.text != letter._CorrectLetter)
			{
				return false;
			}
		}
		return true;
	}

	private void SetLetters(Color color, bool colliderEnabled)
	{
		foreach(CGuessLetterGUI letter in _Letters)
		{
			letter._Letter.color = color;
			letter.collider2D.enabled = colliderEnabled;
		}
	}

	private void OnCorrect()
	{
		CAudioManager.PlayCorrect();

		_GameLogic._Animator.PopIcon(_Icon);

		SetLetters(_currentScheme._Icon, false);

		ShowWinPanel();
	}

	/// <summary>
	/// Chooses among three win states. A replayed level (levelNo below progress) gets no coin and
	/// shows Info and Next. A newly solved level with levels left advances progress, saves _OnNext
	/// so a restart returns here, and flies a coin after the rotate time. Solving the final level
	/// shows See All only once notifications are registered, and saves the finished flag once.
	/// </summary>
	private void ShowWinPanel()
	{
		// reset stuff
		_PlusCoin.transform.localPosition = plusCoinStartPos;
		_PlusCoin.transform.localScale = Vector3.one;

		_KeyboardPanel.SetActive(false);
		_NextPanel.SetActive(true);
		_Eye.collider2D.enabled = false;

		StopCoroutine("AttractHints");

		if(!showingTutorial)
		{
			_PlusThirty.SetActive(false);
		}

		coinFlown = true;
		nextPressed = false;
		startedAnimating = false;

		// already passed, so don't do coin stuff
		if(levelNo < _GameLogic._Player._Progress)
		{
			_PlusCoin.SetActive(false);
			_PlusOne.SetActive(false);
			_Info.gameObject.SetActive(true);
			_NextButton.gameObject.SetActive(true);
			_SeeAllButton.gameObject.SetActive(false);
		}
		// still more levels
		else if (_LevelData._LevelCount > _GameLogic._Player._Progress)
		{
			_PlusCoin.SetActive(true);
			_Info.gameObject.SetActive(false);
 
			if(showingTutorial)
			{
				_PlusThirty.SetActive(true);
				_PlusOne.SetActive(false);
			}
			else 
			{
				_PlusOne.SetActive(true);
			}
	
			_PlusCoinSprite.ChangeColor(_PlusCoinColor);

			_NextButton.gameObject.SetActive(true);
			_SeeAllButton.gameObject.SetActive(false);

			IncrementPlayer(true);
			_GameLogic._Player._OnNext = true;

			coinFlown = false;
			_GameLogic._Animator.RotateCoin(_PlusCoin);
			
			StartCoroutine("FlyCoinCoroutine", _GameLogic._Animator._RotateCoinTime);

			// Progress becomes 11, 21 and so on when a block of ten levels is completed, which
			// gets its own win sound.
			if(_GameLogic._Player._Progress % 10 == 1)
			{
				CAudioManager.PlayLevelWin();
			}
		}
		// if last level, seeAll button
		else
		{
			_PlusCoin.SetActive(false);
			_PlusOne.SetActive(false);
			_Info.gameObject.SetActive(false);

			if(_GameLogic._Player._NotifyRegistered)
			{
				_NextButton.gameObject.SetActive(false);
				_SeeAllButton.gameObject.SetActive(true);
			}
			else 
			{
				_NextButton.gameObject.SetActive(true);
				_SeeAllButton.gameObject.SetActive(false);
			}

			if(!_GameLogic._Player._FinishedLastLevel)
			{
				_GameLogic._Player._FinishedLastLevel = true;
				_GameLogic._Player._LettersExposed = false;
				_GameLogic._Player._RemovedKeyIndices = null;
				_GameLogic.SavePlayer();
			}
			
			CAudioManager.PlayFinalLevelWin();
		}
	}

	/// <summary>
	/// Timeline: wait the given delay, fly the coin to the coin icon over 0.5 s while shrinking it
	/// to 0.3, hide it and pop the indicator, update the count halfway through the pop, then call
	/// OnContinueNext. startedAnimating marks that the flight has begun.
	/// </summary>
	private IEnumerator FlyCoinCoroutine(float delay = 0)
	{
		yield return new WaitForSeconds(delay);
		startedAnimating = true;
		
		CAudioManager.PlayCoinEffect();
		_PlusCoinSprite.ChangeColor(_PlusCoinFlyColor);
		_PlusOne.SetActive(false);
		_PlusThirty.SetActive(false);

		_GameLogic._Animator.Fly(_PlusCoin, _CoinIcon.gameObject, 0.5f);
		_GameLogic._Animator.Resize(_PlusCoin, 0.3f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		
		_PlusCoin.gameObject.SetActive(false);
		_GameLogic._Animator.PopCoin(_CoinIndicator);
		yield return new WaitForSeconds(_GameLogic._Animator._PopCoinTime / 2);
		UpdateCoins();
		yield return new WaitForSeconds(_GameLogic._Animator._PopCoinTime / 2);
		
		OnContinueNext();
	}

	/// <summary>
	/// Moves progress one level on, adds 30 coins after the tutorial or 1 for real progress, and
	/// wipes the saved keyboard and hint state, which belonged to the old current level, before
	/// saving.
	/// </summary>
	private void IncrementPlayer(bool realProgress)
	{
		CPlayer player = _GameLogic._Player;

		if(showingTutorial)
		{
			player._Coins += 30;
			showingTutorial = false;
			_GameLogic._Player._SawTutorial = true;
		}
		else if(realProgress)
		{
			player._Coins++;
		}

		player._Progress++;
		if(realProgress)
		{
			GA.API.Design.NewEvent("LevelUnlocked:" + player._Progress);
		}
		
		player._KeyboardLabels = null;
		player._RandomKeys = null;
		player._LettersExposed = false;
		player._RemovedKeyIndices = null;
		
		_GameLogic.SavePlayer();
	}
	
	/// <summary>
	/// For a newly solved level, Next clears _OnNext and unlocks the following thumbnail. If its
	/// coin has not landed, a flight not yet started is restarted with no delay, while a running
	/// one is left to finish; either way the flight's end calls OnContinueNext, which sees
	/// nextPressed and moves on. On the last level, Next opens the notify form instead.
	/// </summary>
	public void OnNext()
	{
		CAudioManager.PlayMenuClick();
		if(levelNo != _LevelData._LevelCount && !nextPressed)
		{
			nextPressed = true;

			if(levelNo >= _GameLogic._Player._Progress - 1)
			{
				_GameLogic._Player._OnNext = false;
				_GameLogic._ThumbsScreen.Unlock(levelNo + 1);
			}

			if(levelNo == _GameLogic._Player._Progress - 1 && !coinFlown)
			{
				if(!startedAnimating)
				{
					Debug.Log("Restarting FlyCoin");
					StopCoroutine("FlyCoinCoroutine");
					StartCoroutine("FlyCoinCoroutine", 0f);
				}
				else 
				{
					Debug.Log("Waiting for fly coin to finish");
				}
			}
			else 
			{
				OnContinueNext();
			}
		}
		else if(!nextPressed)
		{
			nextPressed = true;
			_BottomPanel.SetActive(false);
			_Icon.SetActive(false);
			_LetterGridFirstRow.gameObject.SetActive(false);
			_NotifyForm.gameObject.SetActive(true); 
		}
	}

	/// <summary>
	/// Reached when the coin has landed or was never due; with Next pressed it shows an
	/// interstitial and moves on afterwards, otherwise it only reveals the info button.
	/// </summary>
	private void OnContinueNext()
	{
		coinFlown = true;
		if(nextPressed)
		{
			_GameLogic._Chartboost._AfterInterstitialEvent += NextAfterAd;
			_GameLogic._Chartboost.PromptInterstitial();
		}
		else 
		{
			_Info.gameObject.SetActive(true);
		}
	}

	public void OnSeeAll()
	{
		OnThumbButton();
	}

	/// <summary>
	/// The next level loads when the fold animator reports its screenshot is taken, so the old
	/// board is captured first and the new one is built behind it; the handlers are removed again
	/// on completion, and this handler removes itself so one ad close triggers one transition.
	/// </summary>
	private void NextAfterAd()
	{
		_GameLogic._FoldAnimator._OnDoneScreenshot += LoadNextLevel;
		_GameLogic._FoldAnimator._OnCompleted += DeregisterAnimator;
		_GameLogic.FoldInHorizontal(this, true);
		_GameLogic._Chartboost._AfterInterstitialEvent -= NextAfterAd;
	}

	private void LoadNextLevel()
	{
		CAudioManager.PlayNext();
		LoadLevel(levelNo + 1);
		_GameLogic._FoldAnimator.StartFolding();
	}

	/// <summary>
	/// After the first level of a new block of ten, the level indicator briefly shows the previous
	/// block, e.g. "01" for 10, then pops to "02" for 11.
	/// </summary>
	private void DeregisterAnimator()
	{
		_GameLogic._FoldAnimator._OnCompleted -= DeregisterAnimator;
		_GameLogic._FoldAnimator._OnDoneScreenshot -= LoadNextLevel;
		if(_GameLogic._Player._Progress == levelNo && _GameLogic._Player._Progress % 10 == 1)
		{
			SetPlayerLevel(levelNo - 1);
			StartCoroutine(PopProgressCoroutine());
		}
	}

	private IEnumerator PopProgressCoroutine()
	{
		_GameLogic._Animator.PopProgress(_LevelIndicator);
		yield return new WaitForSeconds(_GameLogic._Animator._PopProgressLevelTime / 2f);
		SetPlayerLevel(levelNo);
		yield return new WaitForSeconds(_GameLogic._Animator._PopProgressLevelTime / 2f);
	}

	/// <summary>
	/// Skips reloading the level already shown unless forced. When the player sits on a win panel
	/// and asks for the just-solved level, progress is lowered so that level builds as current,
	/// restored in finally, and the win panel is shown without a coin. Otherwise the level is
	/// built, and the top bar shows the player's progress, not the loaded level.
	/// </summary>
	public void LoadLevel(int lvlNumber, bool forceLoad = false)
	{
		if(lvlNumber == levelNo && levelLoaded && !forceLoad)
		{
			Debug.Log("Skipping level load, already loaded");
			return;
		}

		if(_GameLogic._Player._OnNext && lvlNumber == _GameLogic._Player._Progress - 1)
		{
			Debug.Log("Configuring on next screen");
			try {
				_GameLogic._Player._Progress--;
				_GameLogic._Player._OnNext = false;
				LoadLevel(_GameLogic._Player._Progress);
			} finally {
				IncrementPlayer(false);
				_GameLogic._Player._OnNext = true;
			}
			RevealSolution();
			ShowWinPanel();
			coinFlown = true;
			return;
		}

		Debug.Log("Loading level " + lvlNumber);
		levelLoaded = true;
		wrongTries = 0;
		int savedProg = _GameLogic._Player._Progress;
		levelNo = lvlNumber;


		UpdateCoins();
		LoadData(lvlNumber);
		
		SetPlayerLevel(savedProg);
		SetProgressBar(savedProg);
		
		
		_BottomPanel.SetActive(true);
		_NextPanel.SetActive(false);
		_KeyboardPanel.SetActive(true);
		_NotifyButton.gameObject.SetActive(false);
		
		_NotifyForm.gameObject.SetActive(false);
		StopCoroutine("AttractHints");
		_GameLogic._Animator.blinkRun = false;
		_Eye._Sprite.ChangeColor(Color.white);
		
		// Solved levels, including the final level once finished, show the eye and disable both
		// hint buttons; if the answer was hidden on a previous solved level it stays hidden and
		// the new slots stay blank.
		if(lvlNumber < savedProg || (savedProg == _LevelData._LevelCount && _GameLogic._Player._FinishedLastLevel))
		{
			_Eye.gameObject.SetActive(true);
			_Eye.collider2D.enabled = true;
			if(!hidden)
			{
				SetSolutionVisible(true);

				if(!_GameLogic._Player._EyeUsed)
				{
					_GameLogic._Animator.Blink(_Eye._Sprite);	
				}
			}
			
			_AskFacebookButton.gameObject.collider2D.enabled = false;
			_AskFacebookLabel.color = helpButtonsDisabledColor;
			_UseHintButton.gameObject.collider2D.enabled = false;
			_UseHintLabel.color = helpButtonsDisabledColor;

			if(lvlNumber == _LevelData._LevelCount && !_GameLogic._Player._NotifyRegistered
			   && !hidden)
			{
				_NotifyButton.gameObject.SetActive(true);
			}
		}
		else
		{
			_Eye.gameObject.SetActive(false);
			hidden = false;
			
			_AskFacebookButton.gameObject.collider2D.enabled = true;
			_UseHintButton.gameObject.collider2D.enabled = true;
			StartCoroutine("AttractHints");
		}
	}


	/// <summary>
	/// Builds the level's icon, type label, keyboard, slots and colours. For numbers past the last
	/// level only the hints check and the thumbs highlight run. The keyboard must be set before
	/// PopulateLetters, which reads keyboardRestored and randomKeys.
	/// </summary>
	public void LoadData(int lvlNumber)
	{
		if(lvlNumber <= _LevelData._LevelCount)
		{
			CLevel level = _LevelData.GetLevel(lvlNumber);
			
			currentLevel = level;
			
			string type = level.Type.ToUpper();
			
			if(type != "FINAL")
			{
				_TypeLabel.text = type;
			}
			else 
			{
				_TypeLabel.text = "THE END";
			}

			// On high-resolution builds the previous icon texture is unloaded before the next is
			// loaded, so switching levels does not keep both in memory.
			if(SceneLoader._IsHires)
			{
				if(_Icon.renderer.material.mainTexture != null)
				{
					Resources.UnloadAsset(_Icon.renderer.material.mainTexture);
				}
				_Icon.renderer.material.mainTexture = Resources.Load("IconsHD/" + level.ID) as Texture2D;
			}
			else 
			{
				_Icon.renderer.material.mainTexture = Resources.Load("Icons/" + level.ID) as Texture2D;
			}


			_Letters = new List<CGuessLetterGUI>();
			_UnsetLetters = new List<int>();
			
			_GameLogic._HintsScreen.ResetHints();
			keyboardRestored = false;
			// Only the current level saves its keyboard, so leaving and returning shows the same
			// shuffled keys; replayed levels get a fresh keyboard each time.
			if(levelNo == _GameLogic._Player._Progress  &&
			   !_GameLogic._Player._KeyboardLabels.IsNullOrEmpty<string>())
			{
				RestoreKeyboard();
			}
			else 
			{		
				SetKeyboard(level.Name.ToUpper());
				

				if(levelNo == _GameLogic._Player._Progress)
				{
					_GameLogic._Player._KeyboardLabels = new List<string>();
					for(int i = 0; i < _Keyboard.Length; i++)
					{
						_GameLogic._Player._KeyboardLabels.Add(_Keyboard[i]._Label.text);
					}
					_GameLogic._Player._RandomKeys = new List<int>();
					foreach(CKeyboardLetterGUI key in randomKeys)
					{
						_GameLogic._Player._RandomKeys.Add(key._Index);
					}
				}

			}
			PopulateLetters(level.Name.ToUpper(), level.Type);
			UpdateGlobalColorScheme(level.Type);
			_GameLogic._InfoScreen.UpdateInfo(level);
			
		}

		// Saved hint use applies only to the current level, since IncrementPlayer clears it
		// whenever progress moves.
		if(levelNo == _GameLogic._Player._Progress)
		{
			CheckHints();
		}
		_GameLogic._ThumbsScreen.SetCurrent(lvlNumber);
	}
	
	/// <summary>
	/// Positions are reset first, then each digit beyond two moves the icon and label 20 left and
	/// the progress panel 10 right; 1234 coins gives two steps, 40 to the left. Single digits get a
	/// leading space.
	/// </summary>
	public void UpdateCoins()
	{
		int coins = _GameLogic._Player._Coins;

		_CoinIcon.transform.localPosition = coinIconStartPos;
		_CoinsLabel.transform.localPosition = coinsLabelStartPos;
		_ProgressPanel.transform.localPosition = progressPanelStartPos;

		if(coins < 10)
		{
			_CoinsLabel.text = " " + coins.ToString();
		}
		else 
		{
			string digits = coins.ToString();
			for(int digit = 3; digit <= digits.Length; digit++)
			{
				_CoinIcon.transform.position += Vector3.left * 20f;
				_CoinsLabel.transform.position += Vector3.left * 20f;
				_ProgressPanel.transform.position += Vector3.right * 10f;
			}
			_CoinsLabel.text = coins.ToString();
		}
	}

	private IEnumerator AttractHints()
	{
		yield return new WaitForSeconds(20.0f);
		if(!_GameLogic._Animator.attractRun)
		{
			_GameLogic._Animator.Attract(_UseHintButton.gameObject);
		}
	}

	private IEnumerator FetchWikiInfo(string title)
	{
		string url = "https://en.wikipedia.org/w/api.php?action=query&prop=extracts&format=json&exchars=350&titles=" + title;

		WWW www = new WWW(url);
			
		yield return www;
			
		if(string.IsNullOrEmpty(www.error))
		{
			LitJson.JsonReader reader = new LitJson.JsonReader(www.text);
			string description = string.Empty;
			
			while(reader.Read())
			{
				if(reader.Value != null && reader.Value.ToString().Equals("extract"))
				{
					if(reader.Read())
					{
						description = reader.Value.ToString();
						description = Regex.Replace(description, "<[^>]*>", string.Empty);
						break;
					}
				}
			}

		_GameLogic._InfoScreen.OnFetchedInfo(description);
		}
		else 
		{
		_GameLogic._InfoScreen.OnFetchedInfo("Wikipedia appears to be offline or under attack right now!");
		}
	}

	/// <summary>
	/// Unknown types fall back to the music scheme.
	/// </summary>
	private void UpdateGlobalColorScheme(string type)
	{
		CGameLogic.EColorSchemeType schemeType;
		
		switch(type.ToUpper())
		{
		case "MUSIC": 
			schemeType = CGameLogic.EColorSchemeType.Music;
			break;
		case "PEOPLE":
			schemeType = CGameLogic.EColorSchemeType.People;
			break;
		case "MOVIE":
			schemeType = CGameLogic.EColorSchemeType.Movie;
			break;
		case "FINAL":
			schemeType = CGameLogic.EColorSchemeType.Final;
			break;
		default: 
			schemeType = CGameLogic.EColorSchemeType.Music;
			break;
		}
		
		_GameLogic.SetColorScheme(schemeType);
	}
	
	/// <summary>
	/// Stores the scheme in _currentScheme, whose icon colour is later used by solved and exposed
	/// letters, so a scheme must be set before those run.
	/// </summary>
	public override void SetColorScheme(CColorScheme scheme) 
	{
		base.SetColorScheme(scheme);
		
		background.ChangeColor(scheme._Primary);

		FUIPlane icon = _Icon.GetComponent<FUIPlane>();
		icon._Color = scheme._Icon;
		icon.CreateMesh();

		_AskFacebookLabel.color = scheme._Primary;
		_UseHintLabel.color = scheme._Primary;
		
		foreach(CKeyboardLetterGUI kbLetter in _Keyboard)
		{
			kbLetter._Label.color = scheme._Primary;
		}

		_NextButton._NormalColor = scheme._Primary;
		_NextButton._PressColor = scheme._PressDown;
		_NextButton.UpdateState();
		
		_Info._NormalColor = scheme._Primary;
		_Info._PressColor = scheme._PressDown;
		_Info.UpdateState();
		_currentScheme = scheme;
	}

	/// <summary>
	/// Splits the name on runs of non-word characters and lays the words out in one or two rows.
	/// totalLength counts one gap cell between words, so "AB CDE" is 6 cells.
	/// </summary>
	public void PopulateLetters(string name, string type)
	{
		string[] words = Regex.Split(name, "\\W+").Where(s => !string.IsNullOrEmpty(s)).ToArray();
		int totalLength = GetTotalLength(words);
		letterIndex = 0;
		lettersString = string.Empty;

		int charactercount = 0;
		foreach(string s in words)
		{
			charactercount += s.Length;
		}

		// Twenty answer letters fill every label slot SetKeyboard builds, leaving no decoy keys,
		// so the remove-letters hint is marked used.
		if(charactercount == 20)
		{
			_GameLogic._HintsScreen.SetUsedRemoveLetters();
		}
		
		if(totalLength == 0)
		{
			return;
		}

		// Final-type answers use one lowered narrow row whose first and last cells are pre-filled;
		// their keys are added to the decoys so the remove hint can take them.
		if(type.ToLower().Equals("final"))
		{
			_LetterGridFirstRow.gameObject.SetActive(true);
			_LetterGridSecondRow.gameObject.SetActive(false);
			Clear(_LetterGridFirstRow.transform, _LettersFirstRow);
			_LetterGridFirstRow.transform.localPosition = firstRowStartPos;
			_LetterGridFirstRow._CellWidth = cellWidthStandard;
			_LetterGridFirstRow._Columns = 10;
			_LetterGridFirstRow._CellWidth = cellWidthNarrow;
			_LetterGridFirstRow._Columns = 14;
			_LetterGridFirstRow.transform.position += Vector3.down * 40.0f;
			SetupRow(_LetterGridFirstRow, _LettersFirstRow, words, false, true);

			// prevent randomization of first and last letters
			if(!keyboardRestored)
			{
				RemoveFirstLastFromRandom(words);
			}
		}
		// maximum of 20 characters and people name
		else if(type.ToLower().Equals("people") 
		        && words.Length > 1
		        && !words[0].ToLower().Equals("tiger") 
		        && !words[0].ToLower().Equals("donald"))
		{
			_LetterGridFirstRow.gameObject.SetActive(true);
			_LetterGridSecondRow.gameObject.SetActive(true);
			Clear(_LetterGridFirstRow.transform, _LettersFirstRow);
			Clear(_LetterGridSecondRow.transform, _LettersSecondRow);
			_LetterGridFirstRow.transform.localPosition = firstRowStartPos;
			_LetterGridSecondRow.transform.localPosition = secondRowStartPos;
			_LetterGridFirstRow._CellWidth = cellWidthStandard;
			_LetterGridSecondRow._CellWidth = cellWidthStandard;
			_LetterGridFirstRow._Columns = 10;
			_LetterGridSecondRow._Columns = 10;

			int firstWordCount = words.Length - 1;
			int secondWordCount = 1;
			string[] firstRow = words.SubArray<string>(0, firstWordCount);
			string[] secondRow = words.SubArray<string>(firstWordCount, secondWordCount);

			if(GetTotalLength(secondRow) > 10)
			{
				_LetterGridFirstRow._CellWidth = cellWidthNarrow;
				_LetterGridSecondRow._CellWidth = cellWidthNarrow;
				_LetterGridFirstRow._Columns = 14;
				_LetterGridSecondRow._Columns = 14;
				firstWordCount = GetRowWordCount(words, 14);
				secondWordCount = words.Length - firstWordCount;
				firstRow = words.SubArray<string>(0, firstWordCount);
				secondRow = words.SubArray<string>(firstWordCount, secondWordCount);
				SetupRow(_LetterGridFirstRow, _LettersFirstRow, firstRow, false, true);
				SetupRow(_LetterGridSecondRow, _LettersSecondRow, secondRow, false, false);
			}
			else 
			{
				SetupRow(_LetterGridFirstRow, _LettersFirstRow, firstRow, true, true);
				SetupRow(_LetterGridSecondRow, _LettersSecondRow, secondRow, true, false);
			}

			if(!keyboardRestored && levelNo == _GameLogic._Player._Progress)
			{
				RemoveFirstLastFromRandom(firstRow);
			}
		}
		else if (totalLength <= 10) 
		{
			_LetterGridFirstRow.gameObject.SetActive(true);
			_LetterGridSecondRow.gameObject.SetActive(false);
			Clear(_LetterGridFirstRow.transform, _LettersFirstRow);
			_LetterGridFirstRow.transform.localPosition = firstRowStartPos;
			_LetterGridFirstRow._CellWidth = cellWidthStandard;
			_LetterGridFirstRow._Columns = 10;
			_LetterGridFirstRow.transform.position += Vector3.down * 40.0f;
			SetupRow(_LetterGridFirstRow, _LettersFirstRow, words, true, false);
		}
		else 
		{
			_LetterGridFirstRow.gameObject.SetActive(true);
			_LetterGridSecondRow.gameObject.SetActive(true);
			Clear(_LetterGridFirstRow.transform, _LettersFirstRow);
			Clear(_LetterGridSecondRow.transform, _LettersSecondRow);
			_LetterGridFirstRow.transform.localPosition = firstRowStartPos;
			_LetterGridSecondRow.transform.localPosition = secondRowStartPos;
			_LetterGridFirstRow._CellWidth = cellWidthStandard;
			_LetterGridSecondRow._CellWidth = cellWidthStandard;
			_LetterGridFirstRow._Columns = 10;
			_LetterGridSecondRow._Columns = 10;

			// Greedy split at 10 cells; when the first word alone does not fit or the rest still
			// exceeds 10, both rows switch to the narrow 14-column layout.
			int firstWordCount = GetRowWordCount(words, 10);
			int secondWordCount = words.Length - firstWordCount;
			string[] firstRow = words.SubArray<string>(0, firstWordCount);
			string[] secondRow = words.SubArray<string>(firstWordCount, secondWordCount);

			if(firstWordCount  == 0 || GetTotalLength(secondRow) > 10)
			{
				_LetterGridFirstRow._CellWidth = cellWidthNarrow;
				_LetterGridSecondRow._CellWidth = cellWidthNarrow;
				_LetterGridFirstRow._Columns = 14;
				_LetterGridSecondRow._Columns = 14;
				firstWordCount = GetRowWordCount(words, 14);
				secondWordCount = words.Length - firstWordCount;
				firstRow = words.SubArray<string>(0, firstWordCount);
				secondRow = words.SubArray<string>(firstWordCount, secondWordCount);
				SetupRow(_LetterGridFirstRow, _LettersFirstRow, firstRow, false, false);
				lettersString += "  ";
				SetupRow(_LetterGridSecondRow, _LettersSecondRow, secondRow, false, false);
			}
			else 
			{
				SetupRow(_LetterGridFirstRow, _LettersFirstRow, firstRow, true, false);
				// pad a bit of space between
				lettersString += "  ";
				SetupRow(_LetterGridSecondRow, _LettersSecondRow, secondRow, true, false);
			}
		}
	}

	/// <summary>
	/// Centres the grid from its current position for the row's cell count, then creates the cells
	/// and lays them out.
	/// </summary>
	private void SetupRow(FUIEditorGrid letterGrid,
	                      List<CGuessLetterGUI> letters, 
	                      string[] words, bool standardLayout, 
	                      bool peopleName)
	{
		int length = GetTotalLength(words);
		CenterRow(letterGrid, length, standardLayout);
		FillLetterRow(letterGrid, letters, words, 
		              length, standardLayout, peopleName);
		letterGrid.Layout();
	}

	/// <summary>
	/// Adds one not-yet-decoy key with the row's first letter and one with its last letter to the
	/// decoys, in memory and in the saved indices. Those letters are pre-filled, so their keys are
	/// not needed. A letter with no free key is simply not added.
	/// </summary>
	private void RemoveFirstLastFromRandom(string[] row)
	{
		bool findFirstLetter = false;
		string firstLetter = row[0][0].ToString();
		
		bool findLastLetter = false;
		string lastLetter = row[row.Length - 1][row[row.Length - 1].Length - 1].ToString();
		
		for(int i = 0; i < _Keyboard.Length; i++)
		{
			if(findFirstLetter && findLastLetter)
			{
				break;
			}
			
			if(!findFirstLetter 
			   && _Keyboard[i]._Label.text.Equals(firstLetter)
			   && !randomKeys.Contains(_Keyboard[i]))
			{
				Debug.Log("Removed first letter");
				randomKeys.Add(_Keyboard[i]);
				_GameLogic._Player._RandomKeys.Add(_Keyboard[i]._Index);
				findFirstLetter = true;
			}
			else if(!findLastLetter 
			        && _Keyboard[i]._Label.text.Equals(lastLetter)
			        && !randomKeys.Contains(_Keyboard[i]))
			{
				Debug.Log("Removed last letter");
				randomKeys.Add(_Keyboard[i]);
				_GameLogic._Player._RandomKeys.Add(_Keyboard[i]._Index);
				findLastLetter = true;
			}
		}
	}

	/// <summary>
	/// Letters plus one gap per word boundary; ["ABCDE", "FGH"] gives 9.
	/// </summary>
	private int GetTotalLength(string[] words)
	{
		int length = 0;
		foreach(string word in words)
		{
			length += word.Length;
		}
		length += (words.Length - 1);
		return length;
	}

	/// <summary>
	/// Counts how many leading words fit in a row of the given width, counting a space after each
	/// word unless the row is exactly full. With width 10 and ["ABCDE", "FGH", "IJKLMN"], the first
	/// word uses 6, the second brings it to 9 then 10, and the third would need 16, so 2 is
	/// returned. A first word as long as the row returns 0.
	/// </summary>
	private int GetRowWordCount(string[] words, int length)
	{
		int wordCount = 0;
		int wordLength = 0;

		foreach(string word in words)
		{
			if(wordCount == 0)
			{
				// leading word and space at end
				if(word.Length < length)
				{
					wordLength++;
				} 
				// first word is too long
				else
				{
					return 0;
				}
				wordCount++;
				wordLength += word.Length;
			}
			// rest of words, dont take into account last space
			else if(word.Length + wordLength <= length)
			{
				wordCount++;
				wordLength += word.Length;
				if(wordLength < length)
				{
					wordLength ++;
				}
			}
			else 
			{
				return wordCount;
			}
		}
		// Reached only when every word fits on one row.
		return wordCount;
	}

	/// <summary>
	/// Shifts a row right by half the unused cells. The integer division drops a half cell for odd
	/// lengths, which the first shift restores: length 7 on 10 standard cells moves 30 + 60 * 1 =
	/// 90, which is 1.5 cells.
	/// </summary>
	public void CenterRow(FUIEditorGrid row, int length, bool standardLayout)
	{
		float cellWidth = cellWidthStandard;
		if(!standardLayout)
		{
			cellWidth = cellWidthNarrow;
		}
		if(length % 2 != 0)
		{
			row.transform.position += Vector3.right * cellWidth / 2;
		}
		if(standardLayout)
			row.transform.position += Vector3.right * cellWidth * ((10 - length) / 2);
		else 
			row.transform.position += Vector3.right * cellWidth * ((14 - length) / 2);
	}

	/// <summary>
	/// Walks every cell position: while the current word has characters each cell becomes a letter
	/// slot, and a cell past the word's end becomes a gap with no dot or touch, moving to the next
	/// word. With peopleName, the row's first and last cells show their letter faded and never
	/// enter _Letters or _UnsetLetters, so they are neither typed nor checked.
	/// </summary>
	public void FillLetterRow(FUIEditorGrid row, List<CGuessLetterGUI> letterList, 
	                          string[] words, int totalLength, bool standardLayout, bool peopleName)
	{
		int wordIndex = 0;
		int charIndex = 0;
		
		for(int i = 0; i < totalLength; i++)
		{
			CGuessLetterGUI letterWidget = 
				CUtils.InstantiateIndexedChild<CGuessLetterGUI>(row.transform, _LetterPrefab, i, "Letter");

			if(!standardLayout)
			{
				(letterWidget.collider2D as BoxCollider2D).size = new Vector2(cellWidthNarrow, 80);
			}
			if(words[wordIndex].Length > charIndex)
			{
				letterWidget._CorrectLetter = words[wordIndex][charIndex].ToString();

				letterWidget._Dot.SetActive(true);
				letterWidget._Letter.gameObject.SetActive(false);
				letterWidget._Letter.text = ".";
				letterWidget.collider2D.enabled = false;


				letterWidget._Index = letterIndex;

				charIndex++;
				letterList.Add(letterWidget);

				// make first and last ones faded, populate and ignore for scoring
				if(peopleName)
				{
					if(i == 0 || i == totalLength - 1)
					{
						letterWidget._Letter.text = letterWidget._CorrectLetter;
						if(currentLevel.Type.ToLower().Equals("people"))
						{
							letterWidget._Letter.color = peopleFaded;
						}
						else 
						{
							letterWidget._Letter.color = finalFaded;
						}
						letterWidget._Letter.gameObject.SetActive(true);
						letterWidget._Dot.SetActive(false);
						letterWidget.collider2D.enabled = false;
						lettersString += letterWidget._CorrectLetter;
						lettersString += " ";
						continue;
					}
				}

				_Letters.Add(letterWidget);
				_UnsetLetters.Add(letterIndex++);
				lettersString += "_ ";
			}
			else 
			{
				letterWidget._Dot.SetActive(false);
				letterWidget._Letter.gameObject.SetActive(false);
				letterWidget.collider2D.enabled = false;
				lettersString += "  ";
				wordIndex++;
				charIndex = 0;
			}
		}
		
	}

	/// <summary>
	/// Places the name's letters plus random A–Z filler on 20 shuffled key positions; label i goes
	/// to key indexArray[i], and keys getting a label past the name's length become decoys. A decoy
	/// may repeat an answer letter.
	/// </summary>
	public void SetKeyboard(string name)
	{
		string lettersOnly = Regex.Replace(name, @"\W+", String.Empty);
		
		char[] labels = new char[20];
		lettersOnly.ToCharArray().CopyTo(labels, 0);


		System.Random randomize = new System.Random();

		for(int i = lettersOnly.Length; i < _Keyboard.Length; i++)
		{
			int random = randomize.Next(0, 26);
			labels[i] = (char)('A' + random);
		}

		int[] indexArray = new int[20];
		for(int i = 0; i < 20; i++)
		{
			indexArray[i] = i;
		}
		
		randomize.Shuffle<int>(indexArray);

		randomKeys = new List<CKeyboardLetterGUI>();
		for(int i = 0; i < _Keyboard.Length; i++)
		{
			_Keyboard[indexArray[i]].gameObject.SetActive(true);
			_Keyboard[indexArray[i]]._Label.text = labels[i].ToString();
			if(i >= lettersOnly.Length)
			{
				randomKeys.Add(_Keyboard[indexArray[i]]);
			}
		}
	}

	/// <summary>
	/// Puts saved labels back on keys in key order; decoys are rebuilt from the saved indices only
	/// while no key has been removed by the hint.
	/// </summary>
	private void RestoreKeyboard()
	{
		for(int i = 0; i < _Keyboard.Length; i++)
		{
			_Keyboard[i]._Label.text = _GameLogic._Player._KeyboardLabels[i];
			_Keyboard[i].gameObject.SetActive(true);
		}

		if(_GameLogic._Player._RemovedKeyIndices.IsNullOrEmpty<int>())
		{
			randomKeys = new List<CKeyboardLetterGUI>();
			foreach(int i in _GameLogic._Player._RandomKeys)
			{
				randomKeys.Add(_Keyboard[i]);
			}
		}
		keyboardRestored = true;
	}

	/// <summary>
	/// Shows the block of ten containing the given progress, padded to two digits: 10 gives "01",
	/// 11 gives "02".
	/// </summary>
	public void SetPlayerLevel(int progress)
	{
		int level = (int) System.Math.Floor(((double)progress - 1) / 10) + 1;
		if(level < 10)
		{
			_Level.text = "0" + level.ToString();
		}
		else 
		{
			_Level.text = level.ToString();
		}
	}

	/// <summary>
	/// Lights as many of the ten segments as levels reached in the current block, with 0 meaning a
	/// full block: progress 13 lights 3 and 20 lights 10.
	/// </summary>
	public void SetProgressBar(int progress)
	{
		int remapped = progress % 10;
		if(remapped == 0)
		remapped = 10;

		for(int i = 0; i < 10; i++)
		{
			_ProgressBar[i].ChangeColor(remapped > i ? Color.white : new Color(1, 1, 1, 0.3f));
		}
	}
	
	/// <summary>
	/// Reveals the first letter after a leading article and the last letter; if that completes a
	/// correct answer the level is won.
	/// </summary>
	public void HintExpose()
	{
		ExposeLetter(GetFirstLetterIndexAfterArticle());
		ExposeLetter(_Letters.Count - 1);
		_GameLogic._Player._LettersExposed = true;

		if(CheckSolution())
		{
			OnCorrect();
		}
	}

	/// <summary>
	/// Slots exist only for letters, so "THE " occupies slots 0 to 2 and the next word starts at 3,
	/// while "A " occupies slot 0.
	/// </summary>
	public int GetFirstLetterIndexAfterArticle()
	{
		int index = 0;
		if(currentLevel.Name.ToLower().StartsWith("the "))
		{
			index = 3;
		}
		else if(currentLevel.Name.ToLower().StartsWith("a "))
		{
			index = 1;
		}
		return index;
	}

	/// <summary>
	/// A slot that was already filled returns its key to the keyboard. One active key with the
	/// correct letter is then hidden to account for the revealed letter. If none is active, a slot
	/// wrongly holding that letter is emptied instead, and its key stays hidden for the revealed
	/// letter. Its position i is used as the slot index because _Letters[i]._Index is i.
	/// </summary>
	public void ExposeLetter(int index)
	{
		CGuessLetterGUI letter = _Letters[index];

		if(!_UnsetLetters.Remove(letter._Index))
		{
				letter._Key.gameObject.SetActive(true);
		}

		letter._Letter.text = letter._CorrectLetter;
		letter._Letter.gameObject.SetActive(true);
		letter._Dot.SetActive(false);
		letter._Letter.color = _currentScheme._Icon;
		letter.collider2D.enabled = false;

		bool found = false;
		foreach(CKeyboardLetterGUI key in _Keyboard)
		{
			if(key._Label.text.Equals(letter._CorrectLetter) 
			   && key.gameObject.activeSelf)
			{
				key.gameObject.SetActive(false);
				found = true;
				break;
			}
		}

		if(!found)
		{
			for(int i = 0; i < _Letters.Count; i++)
			{
				if(_Letters[i]._Letter.text != _Letters[i]._CorrectLetter 
				   && _Letters[i]._Letter.text.Equals(letter._CorrectLetter))
				{
					_UnsetLetters.Add(i);
					_Letters[i]._Letter.gameObject.SetActive(false);
					_Letters[i]._Letter.text = ".";
					_Letters[i]._Dot.SetActive(true);
					_Letters[i].collider2D.enabled = false;
					_UnsetLetters.Sort();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Hides each decoy still on the keyboard. A decoy already used in a slot is replaced by hiding
	/// another active key with the same label that is not a decoy; if none exists, the slot holding
	/// that decoy is emptied. Hidden key indices are saved so CheckHints can repeat the removal.
	/// </summary>
	public void HintRemoveLetters()
	{
		int count = randomKeys.Count;
		_GameLogic._Player._RemovedKeyIndices = new List<int>();
		for(int i = 0; i < count; i++)
		{
			if(randomKeys[i].gameObject.activeSelf)
			{
				randomKeys[i].gameObject.SetActive(false);
				_GameLogic._Player._RemovedKeyIndices.Add(randomKeys[i]._Index);
			}
			else 
			{
				bool found = false;
				
				foreach(CKeyboardLetterGUI kb in _Keyboard)
				{
					if(kb._Label.text.Equals(randomKeys[i]._Label.text)
					   && kb.gameObject.activeSelf
					   && !randomKeys.Contains(kb))
					{
						kb.gameObject.SetActive(false);
						found = true;
						_GameLogic._Player._RemovedKeyIndices.Add(kb._Index);
						break;
					}
				}
				
				if(!found)
				{
					foreach(CGuessLetterGUI gl in _Letters)
					{
						
						if(gl._Key != null 
						   && gl._Key.Equals(randomKeys[i]))
						{
							_UnsetLetters.Add(gl._Index);
							gl._Letter.gameObject.SetActive(false);
							CAudioManager.PlayLetterTap();
							
							gl._Letter.text = ".";
							gl._Dot.SetActive(true);
							gl.collider2D.enabled = false;
							_UnsetLetters.Sort();
							break;
						}
					}
				}
			}
		}
	}
	
	public void HintSolve()
	{
		RevealSolution();
		ShowWinPanel();
	}

	/// <summary>
	/// Replays saved hints on the current level and marks them used on the hints screen; keys saved
	/// as removed are hidden directly.
	/// </summary>
	private void CheckHints()
	{
		if(_GameLogic._Player._LettersExposed)
		{
			ExposeLetter(GetFirstLetterIndexAfterArticle());
			ExposeLetter(_Letters.Count - 1);
			_GameLogic._HintsScreen.SetUsedExpose();
		}

		if(!_GameLogic._Player._RemovedKeyIndices.IsNullOrEmpty<int>())
		{
			foreach(int key in _GameLogic._Player._RemovedKeyIndices)
			{
				_Keyboard[key].gameObject.SetActive(false);
			}
			_GameLogic._HintsScreen.SetUsedRemoveLetters();
		}
	}

	/// <summary>
	/// Blocks input, then for each slot in order presses an active key with its correct letter,
	/// pausing 0.2–0.6 s between presses. Pressed keys hide themselves, so repeated letters use
	/// different keys, and each press fills the lowest empty slot, which follows the same order.
	/// </summary>
	private IEnumerator ShowTutorial()
	{
		_InputBlocker.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		foreach(CGuessLetterGUI letter in _Letters)
		{
			foreach(CKeyboardLetterGUI key in _Keyboard)
			{
				if(key._Label.text.Equals(letter._CorrectLetter)
				   && key.gameObject.activeSelf)
				{
					OnKeyboardPress(key);
					break;
				}
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.6f));
		}
		_InputBlocker.SetActive(false);
	}
	
	/// <summary>
	/// Force-reloads the shown level to rebuild what the notify form replaced, then may ask for a
	/// review, re-offers notification registration and optionally goes to the thumbs screen.
	/// </summary>
	public void OnNotifyClose(bool seeAll)
	{
		_Icon.SetActive(true);
		_LetterGridFirstRow.gameObject.SetActive(true);
		LoadLevel(levelNo, true);

		if(!_GameLogic._Player._RateDone)
		{
			_GameLogic._Etcetera.AskForReviewNow();
		}
		
		if(!_GameLogic._Player._NotifyRegistered)
		{
			_NotifyButton.gameObject.SetActive(true);
		}
		
		if(seeAll)
		{
			OnThumbButton();
		}
	}

	public CLevel GetCurrentLevel()
	{
		return currentLevel;
	}
}
