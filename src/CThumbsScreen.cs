/*
 * Level-select grid with one thumbnail per level, four per row, each row 160 units tall. FillGrid
 * builds the thumbs from the level data and colors each by its level type's scheme. Levels beyond
 * the player's progress stay locked, with no icon or collider. Unlock opens one thumb later and
 * SetCurrent moves the focus marker. Activate scrolls so the current thumb's row is near the view,
 * and pressing a thumb or going back loads that level and enters the game.
 */
using UnityEngine;
using System.Collections.Generic;

public class CThumbsScreen : CBaseScreen
{
  public GameObject _ThumbPrefab;
  public List<CThumbItemGUI> _Thumbs = new List<CThumbItemGUI>();
  public CScrollview _Scrollview;
  public FUIEditorGrid _ThumbsGrid;

  public GameObject _Stop;

  /// <summary>
  /// Visible height in grid units; OnResize derives it from a 640-unit width.
  /// </summary>
  private float _ScreenHeight = 1136f;
  private Dictionary<CGameLogic.EColorSchemeType, CColorScheme> schemes;
  private CLevelDAO levelData;
  private CThumbItemGUI currentThumb;

  public override void OnResize()
    {
      // For example, an aspect of 0.75 gives 640 / 0.75 ≈ 853 units.
      _ScreenHeight = 640 / Camera.main.aspect;
    }

  public override void Activate()
    {
      base.Activate();
      // Rows hold four thumbs of 160 units each. Thumb 9 is in row 8 / 4 + 1 = 3 (integer
      // division), which ends at 480. Subtracting half of 1136 gives -88, which is then clamped to
      // the scroll range.
      float viewEnd = ((currentThumb._Id - 1) / 4 + 1) * 160 - _ScreenHeight/2f;
      viewEnd = Mathf.Clamp(viewEnd, _Scrollview._Range.x, _Scrollview._Range.y);

      _Scrollview.transform.localPosition  = _Scrollview.transform.localPosition.WithY(viewEnd);
    }

  public override void OnBack()
    {
      // Back reloads the current level; with no current thumb it does nothing.
      if(currentThumb != null)
	OnThumbPress(currentThumb);
    }

  public void FillGrid(CLevelDAO levelsDao)
    {
      Clear(_ThumbsGrid.transform, _Thumbs);
      // Schemes are keyed by type, and Dictionary.Add throws if _ColorSchemes holds a type twice.
      this.schemes = new Dictionary<CGameLogic.EColorSchemeType, CColorScheme>();
      this.levelData = levelsDao;

      foreach(CColorScheme scheme in _GameLogic._ColorSchemes)
        {
	  this.schemes.Add(scheme._Type, scheme);
        }

      int lvlCount = this.levelData._LevelCount;
      int lvlProgress = _GameLogic._Player._Progress;

      // Thumbs are numbered from 1, so thumb i sits at list index i - 1. Unlock and SetCurrent
      // rely on this.
      for(int i = 1; i <= lvlCount; i++)
	{
	  CThumbItemGUI newThumb = CUtils.InstantiateIndexedChild<CThumbItemGUI>(_ThumbsGrid.transform, _ThumbPrefab, i, "Thumb");
	  CLevel level = this.levelData.GetLevel(i);
	  CGameLogic.EColorSchemeType scheme = GetSchemeType(level.Type);
	  CColorScheme colorScheme = this.schemes[scheme];

	  // Played levels get the primary color, an icon loaded from Resources/Icons by level ID and
	  // an active collider. The rest get the pressed color and cannot be tapped.
	  if(i <= lvlProgress)
	    {
	      newThumb._Background.ChangeColor(colorScheme._Primary);
	      newThumb._Icon.renderer.material.mainTexture = Resources.Load("Icons/" + level.ID) as Texture2D;
	      newThumb.collider2D.enabled = true;
	    }
	  else
	    {
	      newThumb._Background.ChangeColor(colorScheme._PressDown);
		newThumb._Icon.SetActive(false);
		newThumb.collider2D.enabled = false;
	    }
	
	  newThumb._Id = i;
	  _Thumbs.Add(newThumb);
	}

     Layout();
    }

  private void Layout()
    {
      _ThumbsGrid.Layout();
      // Content height covers the rows up to the player's progress: progress 10 gives (9 / 4 + 1)
      // × 160 = 480.
      AdjustScrollview(_Scrollview, Camera.main, ((_GameLogic._Player._Progress - 1) / 4 + 1) * 160);
    }

  private CGameLogic.EColorSchemeType GetSchemeType (string type) {
    CGameLogic.EColorSchemeType schemeType;

    // Matching is case-insensitive, and any unknown type falls back to the music scheme.
    switch (type.ToUpper()) {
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

    return schemeType;
  }

  public void OnThumbPress(CThumbItemGUI thumbWidget)
    {
      CAudioManager.PlayMenuClick();
      _GameLogic._GameScreen.gameObject.SetActive(true);
      _GameLogic._GameScreen.LoadLevel(thumbWidget._Id, false);
      _GameLogic.EnterGame();
    }

  public void Unlock(int lvlNumber)
    {
      // Level numbers above the level count are ignored.
      if(lvlNumber <= levelData._LevelCount)
	{
	   CThumbItemGUI thumbWidget = _Thumbs[lvlNumber - 1];
	   CLevel level = this.levelData.GetLevel(lvlNumber);
	   CGameLogic.EColorSchemeType scheme = GetSchemeType(level.Type);
	   CColorScheme colorScheme = this.schemes[scheme];

	   thumbWidget._Background.ChangeColor(colorScheme._Primary);

	  thumbWidget._Icon.renderer.material.mainTexture = Resources.Load("Icons/" + level.ID) as Texture2D;
	  thumbWidget._Icon.SetActive(true);

	  thumbWidget.collider2D.enabled = true;
	}
    }

  public void SetCurrent(int lvlNumber)
    {
      // Clears the old focus before setting the new one, so only one thumb shows focus at a time.
      if(currentThumb != null)
	currentThumb._Focus.SetActive(false);

      currentThumb = _Thumbs[lvlNumber - 1];
      currentThumb._Focus.SetActive(true);

      Layout();
    }
}
