using UnityEngine;

/// <summary>
/// Text field: a tap opens the on-screen keyboard, and what is typed shows in _Label.
/// </summary>
public class FUITextbox : MonoBehaviour
{
	public TextMesh _Label;
	public GameObject _Target;
	public string _Message;

	private TouchScreenKeyboard keyboard;
	private string text = "";

	void OnTap()
	{
		if(_Target != null)
		{
			_Target.SendMessage(_Message);
		}
		keyboard = TouchScreenKeyboard.Open(text);
	}

	void Update()
	{
		if(keyboard != null)
		{
			text = keyboard.text;
			_Label.text = text;
			if(keyboard.done || !keyboard.active)
			{
				keyboard = null;
			}
		}
	}

	public string GetText()
	{
		return keyboard != null ? keyboard.text : text;
	}
}
