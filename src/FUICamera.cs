/*
 * Fits the orthographic camera to a fixed 640-unit visible width, then notifies IFUICameraListener
 * components on the listed objects whenever the screen size changes.
 */
using UnityEngine;

public class FUICamera : MonoBehaviour
{
	public GameObject[] _Listeners;
	float _LastWidth;
	float _LastHeight;

	public FUICamera()
	{
	}

	void Awake()
	{
		OnResize();
	}

	void OnResize()
	{
		float screenRatio = (float)Screen.width / Screen.height;
		// Half-height is 320 divided by the aspect ratio, so at 1280x720 the size is 180.
		camera.orthographicSize = 320 / screenRatio;

		foreach (GameObject go in _Listeners)
		{
			Component[] listeners = go.GetComponents(typeof(IFUICameraListener));
			foreach (IFUICameraListener listener in listeners)
			{
				listener.OnResize();
			}
		}
		_LastWidth = Screen.width;
		_LastHeight = Screen.height;
	}

	void Update()
	{
		// Polls every frame and re-runs the resize only after the screen width or height changes.
		if (_LastWidth != Screen.width || _LastHeight != Screen.height)
		{
			OnResize();
		}
	}
}
