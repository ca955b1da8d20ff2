/*
 * Sells three hints for coins: exposing letters and removing letters cost 15 coins each, and
 * solving the level costs 30. Each purchase handler checks the balance, plays a sound and logs an
 * analytics event. It then asks the game screen to apply the hint, takes the coins and returns to
 * the game menu. UpdateHints enables buttons by balance, then disables any hint listed in
 * usedHints, until ResetHints empties that list.
 */
using UnityEngine;
using System.Collections.Generic;
public class CHintsScreen : CBaseScreen
{
  public List<FUIButton> _UseButtons;
  public FUIButton _GetCoinsButton;
  public FUIButton _MenuLargeCollider;

  /// <summary>
  /// Buttons of hints already bought. UpdateHints disables these whatever the balance, so each hint
  /// can be bought once until ResetHints replaces the list.
  /// </summary>
  private List<FUIButton> usedHints = new List<FUIButton>();

  public override void Activate()
    {
	base.Activate();
	UpdateHints();
    }

  public override void OnResize()
    {
      // Moves the collider down by the screen transition offset, the same shift the other screens
      // apply to their own _MenuLargeCollider.
      _MenuLargeCollider.transform.localPosition = _MenuLargeCollider.transform.localPosition.WithY(-_GameLogic._GameScreenTransition);
    }

  public override void OnBack()
    {
      _GameLogic._GameScreen.OnMenu();
    }

  public void OnGetCoins()
    {
      CAudioManager.PlayMenuClick();
      _GameLogic.FoldInHorizontal(_GameLogic._ShopScreen, false);
    }

  override public void SetColorScheme(CColorScheme scheme)
    {
      base.SetColorScheme(scheme);

      foreach(FUIButton hintButton in _UseButtons)
	{
	  hintButton._NormalColor = scheme._Primary;
	  hintButton.UpdateState();
	}

      _GetCoinsButton._NormalColor = scheme._Primary;
      _GetCoinsButton._PressColor = scheme._PressDown;
      _GetCoinsButton.UpdateState();
    }

  public void ResetHints()
    {
      usedHints = new List<FUIButton>();
      UpdateHints();
    }

  /// <summary>
  /// Thresholds match the prices. With 20 coins, buttons 0 and 1 (expose and remove letters) are
  /// enabled and button 2 (solve) is disabled. The used-hint loop runs last so it overrides the
  /// balance checks.
  /// </summary>
  public void UpdateHints()
    {
      if(_GameLogic._Player._Coins >= 15)
	  {
	    _UseButtons[0].SetEnabled(true);
	    _UseButtons[1].SetEnabled(true);
	  }
      else
	{
	  _UseButtons[0].SetEnabled(false);
	  _UseButtons[1].SetEnabled(false);
	}
	
      if(_GameLogic._Player._Coins >= 30)
	{
	  _UseButtons[2].SetEnabled(true);
	}
      else
	{
	  _UseButtons[2].SetEnabled(false);
	}

      foreach(FUIButton hintButton in usedHints)
	{
	  hintButton.SetEnabled(false);
	}
    }

  public void OnExpose()
    {
      if(_GameLogic._Player._Coins >= 15)
	{
	  CAudioManager.PlayCheat();
	  GA.API.Design.NewEvent("HintUsed:ExposeLetters" + ":" + _GameLogic._Player._Progress);
	  _GameLogic._GameScreen.HintExpose();
	  // DecrementCoins saves and refreshes the coin display; SetUsedExpose then re-runs
	  // UpdateHints so the new balance and used state both apply.
	  DecrementCoins(15);
	  SetUsedExpose();
	  _GameLogic._GameScreen.OnMenu();
	}
    }

  public void OnRemoveLetters()
    {
      if(_GameLogic._Player._Coins >= 15)
	{
	  CAudioManager.PlayCheat();
	  GA.API.Design.NewEvent("HintUsed:RemoveLetters" + ":" + _GameLogic._Player._Progress);
	  _GameLogic._GameScreen.HintRemoveLetters();
	  DecrementCoins(15);
	  SetUsedRemoveLetters();
	   _GameLogic._GameScreen.UpdateCoins();
	  _GameLogic._GameScreen.OnMenu();
	}
    }

  public void OnSolve()
    {
      if(_GameLogic._Player._Coins >= 30)
	{
	  CAudioManager.PlayCheat();
	  GA.API.Design.NewEvent("HintUsed:SolveLevel" + ":" + _GameLogic._Player._Progress);
	  _GameLogic._GameScreen.HintSolve();
	  // Passing false skips SavePlayer here, while the coin display is still refreshed; used state
	  // is then applied by the UpdateHints call below.
	  DecrementCoins(30, false);
	  usedHints.Add(_UseButtons[2]);

	  UpdateHints();
	  _GameLogic._GameScreen.OnMenu();
	}
    }

  public void SetUsedExpose()
    {
      usedHints.Add(_UseButtons[0]);
      UpdateHints();
    }

  public void SetUsedRemoveLetters()
    {
      usedHints.Add(_UseButtons[1]);
      UpdateHints();
    }

  /// <summary>
  /// Every caller checks the balance against the same amount first, so the result stays at or above
  /// zero.
  /// </summary>
  private void DecrementCoins(int amount, bool savePlayer = true)
    {
      _GameLogic._Player._Coins -= amount;
      if(savePlayer)
	{
	  _GameLogic.SavePlayer();
	}
       _GameLogic._GameScreen.UpdateCoins();
    }
}
