/*
 * A keyboard key that passes itself to the game screen when pressed.
 */
using UnityEngine;

public class CKeyboardLetterGUI : CInteractionBase
{
  public int _Index;
  public TextMesh _Label;

  public void OnKeypress()
    {
      _GameLogic._GameScreen.OnKeyboardPress(this);
    }
}
