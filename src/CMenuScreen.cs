/*
 * Main menu that folds in the shop, friends and settings screens horizontally, shows more apps and
 * opens a share email. On activation it restarts the menu music if the player has music on. It
 * also caches the more-apps content before any tap.
 */
using UnityEngine;

public class CMenuScreen : CBaseScreen
{
  public FUIButton[] menuItems;
  public GameObject _MoreAppsItem;
  public FUIEditorGrid _MenuGrid;
  public FUIButton _MenuLargeCollider;

    public override void Activate()
    {
      base.Activate();

      if(_GameLogic._Player._MusicEnabled)
	{
	  CAudioManager.EnableMusic();
	  CAudioManager.PlayMenuTrack();
	}

      _GameLogic._Chartboost.CacheMoreApps();
    }

  public override void OnResize()
    {
      _MenuLargeCollider.transform.localPosition = _MenuLargeCollider.transform.localPosition.WithY(-_GameLogic._GameScreenTransition);
    }

  public override void OnBack()
    {
      _GameLogic._GameScreen.OnMenu();
    }

  public void OnShop()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic.FoldInHorizontal(_GameLogic._ShopScreen, false);
    }

  public void OnFriends()
    {
      CAudioManager.PlayMenuClick();
      if (_GameLogic._Player._FacebookActive)
	{
	_GameLogic.FoldInHorizontal(_GameLogic._FriendsScreen, false);
	}
      else
	{
	  // When Facebook is not yet active, the handler subscribes before logging in. OnMenuFBLogin
	  // opens the friends screen only on success and unsubscribes itself whatever the result.
	  _GameLogic._Facebook.LoginEvent += OnMenuFBLogin;
	  _GameLogic._Facebook.Login();
	}
    }

  private void OnMenuFBLogin(bool loggedIn)
    {
      if (loggedIn)
	{
	  // The active flag is set before folding in, so the next tap goes straight to the friends
	  // screen.
	  _GameLogic._Player._FacebookActive = true;
	  _GameLogic.FoldInHorizontal(_GameLogic._FriendsScreen, false);
	}

      _GameLogic._Facebook.LoginEvent -= OnMenuFBLogin;
    }

  public void OnMoreApps()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic._Chartboost.ShowMoreApps();
    }

  public void OnShareApp()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic._Etcetera.OpenEmailComposer(CEtcetera.EmailType.Share);
    }

  public void OnSettings()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic.FoldInHorizontal(_GameLogic._SettingsScreen, false);
    }

  public override void SetColorScheme(CColorScheme scheme)
    {
      base.SetColorScheme(scheme);

      // Only the normal color is themed for menu items; their press color is left as it is.
      foreach(FUIButton item in menuItems)
	{
	  item._NormalColor = scheme._Primary;
	  item.UpdateState();
	}
    }
}
