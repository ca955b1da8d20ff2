using UnityEngine;

/// <summary>
/// On/off switch whose knob slides between two local positions.
/// </summary>
public class CSlideButton : MonoBehaviour
{
	public enum EState
	{
		OFF,
		ON,
		ANIMATION_ON,
		ANIMATION_OFF,
	}

	public Transform _Knob;
	public Vector3 _OffPosition;
	public Vector3 _OnPosition;
	public float _SlideTime = 0.2f;
	public GameObject _Target;
	public string _Message;

	private EState state = EState.OFF;
	/// <summary>
	/// Knob position from 0 (off) to 1 (on).
	/// </summary>
	private float progress;

	/// <summary>
	/// Jumps to the side without a message.
	/// </summary>
	public void Set(bool on)
	{
		state = on ? EState.ON : EState.OFF;
		progress = on ? 1f : 0f;
		_Knob.localPosition = Vector3.Lerp(_OffPosition, _OnPosition, progress);
	}

	/// <summary>
	/// ANIMATION_ON and ANIMATION_OFF slide the knob and end in ON or OFF; no message is sent.
	/// </summary>
	public void ChangeState(EState newState)
	{
		if(newState == EState.ON || newState == EState.OFF)
		{
			Set(newState == EState.ON);
		}
		else
		{
			state = newState;
		}
	}

	void OnTap()
	{
		bool on = state == EState.OFF || state == EState.ANIMATION_OFF;
		ChangeState(on ? EState.ANIMATION_ON : EState.ANIMATION_OFF);
		if(_Target != null)
		{
			_Target.SendMessage(_Message, on);
		}
	}

	void Update()
	{
		if(state == EState.ANIMATION_ON || state == EState.ANIMATION_OFF)
		{
			float step = Time.deltaTime / _SlideTime;
			progress = Mathf.Clamp01(progress + (state == EState.ANIMATION_ON ? step : -step));
			_Knob.localPosition = Vector3.Lerp(_OffPosition, _OnPosition, progress);
			if(progress == 0f || progress == 1f)
			{
				state = progress == 1f ? EState.ON : EState.OFF;
			}
		}
	}
}
