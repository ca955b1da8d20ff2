/*
 * Two small list-item widgets. A friend row's checkbox only plays a click sound when it changes. A
 * guess-letter slot sends its press to the game screen.
 */
using UnityEngine;

public class CFriendItemGUI : CInteractionBase
{
  public FUICheckbox _CheckBox;
  public FUIButton _Button;
  public TextMesh _Name;
  public string _Token;

  public void OnCheckedChange(bool isChecked)
    {
      CAudioManager.PlayMenuClick();
    }
}

public class CGuessLetterGUI : CInteractionBase
{
  public GameObject _Dot;
  public TextMesh _Letter;
  public string _CorrectLetter;
  public CKeyboardLetterGUI _Key;
  public int _Index;

  public void OnLetterPress()
    {
      _GameLogic._GameScreen.OnLetterPress(this);
    }
}
