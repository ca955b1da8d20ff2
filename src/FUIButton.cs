using UnityEngine;

public class FUIButton : MonoBehaviour
{
	private const float PRESS_TIME = 0.1f;

	public Color _NormalColor = Color.white;
	public Color _PressColor = Color.gray;
	public TextMesh _Label;
	public FUISpriteBase _Sprite;
	public GameObject _Target;
	public string _Message;

	protected bool isEnabled = true;
	private float releaseTime = -1f;

	/// <summary>
	/// Shows the press colour for a moment, then sends _Message to _Target. Disabled buttons refuse.
	/// </summary>
	public virtual void OnTap()
	{
		if(!isEnabled)
		{
			return;
		}
		releaseTime = Time.time + PRESS_TIME;
		UpdateState();
		if(_Target != null)
		{
			_Target.SendMessage(_Message);
		}
	}

	void Update()
	{
		if(releaseTime >= 0 && Time.time >= releaseTime)
		{
			releaseTime = -1f;
			UpdateState();
		}
	}

	/// <summary>
	/// Paints _Sprite for the state; a disabled button shows the normal colour at half its alpha.
	/// </summary>
	public void UpdateState()
	{
		if(_Sprite == null)
		{
			return;
		}
		if(!isEnabled)
		{
			_Sprite.ChangeColor(_NormalColor.WithAlpha(_NormalColor.a * 0.5f));
		}
		else
		{
			_Sprite.ChangeColor(releaseTime >= 0 ? _PressColor : _NormalColor);
		}
	}

	public void SetEnabled(bool enable)
	{
		isEnabled = enable;
		if(collider2D != null)
		{
			collider2D.enabled = enable;
		}
		UpdateState();
	}
}
