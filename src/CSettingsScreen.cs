/*
 * Settings screen with music and Facebook switches, support and suggestion emails, and external
 * page links. The switch handlers write the player's flags directly. When the user is not logged
 * in, the Facebook switch subscribes to the login event and waits for OnSettingsFBLogin, which
 * turns the slide back off on failure. The like-page link tries the native app first. A pause
 * callback then decides whether to fall back to the web page.
 */
using UnityEngine;
using System.Collections;

public class CSettingsScreen : CBaseScreen
{
  public FUIButton _BackButton;
  public GameObject _Info;
  public FUIButton[] SettingsButtons;
  public FUISlicedSprite[] SlideSprites;
  public CSlideButton _MusicSlide;
  public CSlideButton _FacebookSlide;
  public FUIButton _LinkButton;
  public FUIButton _MenuLargeCollider;

  private bool openingFB;
  private bool leftApp;

  /// <summary>
  /// Syncs the music slide with the saved flag once, when the object first starts.
  /// </summary>
  void Start()
    {
      _MusicSlide.Set(_GameLogic._Player._MusicEnabled);	
    }

  /// <summary>
  /// Runs each time the screen is enabled. It only turns the Facebook slide on, never off.
  /// </summary>
  void OnEnable()
    {
      if(_GameLogic._Player._FacebookActive)
	_FacebookSlide.Set(true);
    }

  public override void OnResize()
    {
      _Info.transform.localPosition = _Info.transform.localPosition.WithY(-_GameLogic._GameScreenTransition);
      _MenuLargeCollider.transform.localPosition = _MenuLargeCollider.transform.localPosition.WithY(-_GameLogic._GameScreenTransition);
    }

  public override void OnBack()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic.FoldOutHorizontal(_GameLogic._MenuScreen);
    }
  
  override public void SetColorScheme(CColorScheme scheme)
    {
      base.SetColorScheme(scheme);

      _BackButton._NormalColor = scheme._Primary;
      _BackButton.UpdateState();

      foreach(FUIButton button in SettingsButtons)
	{
	  button._PressColor = scheme._Primary;
	  button.UpdateState();
	}

      foreach(FUISlicedSprite sprite in SlideSprites)
	{
	  sprite.ChangeColor(scheme._Primary);
	}

     _LinkButton._NormalColor = scheme._Primary;
     _LinkButton.UpdateState();
    }

  public void OnMusicSwitch(bool isChecked)
    {
      CAudioManager.PlayMenuClick();
      if(isChecked)
	{
	  _GameLogic._Player._MusicEnabled = true;
	  CAudioManager.EnableMusic();
	  CAudioManager.PlayMenuTrack();
	}
      else
	{
	  _GameLogic._Player._MusicEnabled = false;
	  CAudioManager.MuteMusic();
	}
    }

  public void OnFacebookSwitch(bool isChecked)
    {
      CAudioManager.PlayMenuClick();
      if(isChecked)
	{
	  // Already logged in: the flag is set at once and no login event is awaited.
	  if (_GameLogic._Facebook.IsLoggedIn)
		_GameLogic._Player._FacebookActive = true;
	  else
	    {
	      _GameLogic._Facebook.LoginEvent += OnSettingsFBLogin;
	      _GameLogic._Facebook.Login();
	    }
	}
      else
	{
	  _GameLogic._Player._FacebookActive = false;
	}
    }

  private void OnSettingsFBLogin(bool loggedIn)
    {
      if (loggedIn)
	{
	  _GameLogic._Player._FacebookActive = true;
	}
      else
	{
	  // A failed login animates the slide back to off, because the user had already flipped it on.
	  _FacebookSlide.ChangeState(CSlideButton.EState.ANIMATION_OFF);
	}

      _GameLogic._Facebook.LoginEvent -= OnSettingsFBLogin;
    }

  public void OnEmailSupport()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic._Etcetera.OpenEmailComposer(CEtcetera.EmailType.Support);
    }

  public void OnEmailSuggest()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic._Etcetera.OpenEmailComposer(CEtcetera.EmailType.Suggest);
    }

  public void OnIconicLink()
    {
      CAudioManager.PlayMenuClick();
      Application.OpenURL("http://www.quizapp.example");
    }

  public void OnLikeUs()
    {
      CAudioManager.PlayMenuClick();
      // openingFB blocks a second coroutine while one is still waiting.
      if(!openingFB)
	{
	  openingFB = true;
	  StartCoroutine(OpenFacebookPage());
	}
    }

  /// <summary>
  /// Opens the app link, then waits one second. If leaving for the app paused this one,
  /// OnApplicationPause has set leftApp and the web page is skipped; otherwise the web page opens
  /// instead.
  /// </summary>
  IEnumerator OpenFacebookPage()
    {
      leftApp = false;

      Application.OpenURL("fb://page/FACEBOOK_PAGE_ID");
      yield return new WaitForSeconds(1f);
      if(!leftApp)
	{
	  Application.OpenURL("https://www.facebook.com/ExampleGameStudio");
	}
      openingFB = false;
    }

  /// <summary>
  /// Unity calls this when the application pauses; here it only records that the user left the app.
  /// </summary>
  void OnApplicationPause()
    {
      leftApp = true;
    }
}
