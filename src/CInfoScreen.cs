/*
 * Shows one level's name and description and offers two external links: a Wikipedia page built
 * from the level's Wiki field, and the level's Itunes address. UpdateInfo stores the level that
 * both link handlers read, and OnFetchedInfo can later replace the description text.
 */
using UnityEngine;

public class CInfoScreen : CBaseScreen
{
  public TextMesh _Title;
  public FUILabel _Info;
  public CLevel currentLevel;
  public GameObject _Divider;
  public FUIButton _LinkButton;
  public FUIButton _iTunesButton;
  public FUIButton _MenuLargeCollider;

  public override void OnBack()
    {
      _GameLogic._GameScreen.OnMenu();
    }

  public override void OnResize()
    {
      // Below a transition offset of 840 the description is drawn smaller. Setting the text again
      // makes the label lay it out with the new size.
      if(_GameLogic._GameScreenTransition < 840)
	{
	  TextMesh textMesh = _Info.gameObject.GetComponent<TextMesh>();
	  textMesh.characterSize = 3f;
	  textMesh.lineSpacing = 1f;
	  _Info.SetText(textMesh.text);
	}

      // Each element sits a fixed distance above the offset. With an offset of 900, the divider
      // goes to y -710, the link button to -780 and the _iTunesButton to -860.
      _Divider.transform.localPosition = _Divider.transform.localPosition.WithY(-_GameLogic._GameScreenTransition + 190);
      _LinkButton.gameObject.transform.localPosition = _LinkButton.gameObject.transform.localPosition.WithY(-_GameLogic._GameScreenTransition + 120);
      _iTunesButton.gameObject.transform.localPosition = _iTunesButton.gameObject.transform.localPosition.WithY(-_GameLogic._GameScreenTransition + 40);
      _MenuLargeCollider.transform.localPosition = _MenuLargeCollider.transform.localPosition.WithY(-_GameLogic._GameScreenTransition);
    }

  public void OnWikiButton()
    {
      CAudioManager.PlayMenuClick();
      Application.OpenURL("http://en.wikipedia.org/wiki/" + currentLevel.Wiki);
    }

  public void OnITunesButton()
    {
      CAudioManager.PlayMenuClick();
       Application.OpenURL(currentLevel.Itunes);
    }

  override public void SetColorScheme(CColorScheme scheme)
    {
      base.SetColorScheme(scheme);

      _LinkButton._NormalColor = scheme._Primary;
      _LinkButton._PressColor = scheme._PressDown;
      _LinkButton.UpdateState();

      _iTunesButton._PressColor = scheme._Primary;
      _iTunesButton.UpdateState();
    }

  public void UpdateInfo(CLevel level)
    {
      currentLevel = level;
      _Title.text = level.Name;
      _Info.SetText(level.WikiText);
      
      // The store button is shown only when the level has a non-empty Itunes value.
      if(!string.IsNullOrEmpty(level.Itunes))
	{
	  _iTunesButton.gameObject.SetActive(true);
	}
      else
	{
	  _iTunesButton.gameObject.SetActive(false);
	}
    }

  public void OnFetchedInfo(string info)
    {
      _Info.SetText(info);
    }
}
