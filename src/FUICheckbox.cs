using UnityEngine;

public class FUICheckbox : FUIButton
{
	public FUISpriteBase _CheckSprite;
	public bool _Checked;

	public override void OnTap()
	{
		if(isEnabled)
		{
			SetChecked(!_Checked, true);
		}
	}

	public void SetChecked(bool isChecked)
	{
		SetChecked(isChecked, false);
	}

	/// <summary>
	/// Shows _CheckSprite while checked; with sendMessage, _Target gets _Message with the new value.
	/// </summary>
	public void SetChecked(bool isChecked, bool sendMessage)
	{
		_Checked = isChecked;
		if(_CheckSprite != null)
		{
			_CheckSprite.gameObject.SetActive(isChecked);
		}
		if(sendMessage && _Target != null)
		{
			_Target.SendMessage(_Message, isChecked);
		}
	}
}
