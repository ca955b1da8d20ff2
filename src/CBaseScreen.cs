using UnityEngine;
using System.Collections.Generic;

public class CBaseScreen : CInteractionBase
{
	public virtual void Activate()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides nothing: the fold calls in CGameLogic show and hide the screens themselves.
	/// </summary>
	public virtual void Deactivate()
	{
	}

	public virtual void OnResize()
	{
	}

	public virtual void OnBack()
	{
	}

	public virtual void SetColorScheme(CColorScheme scheme)
	{
	}

	/// <summary>
	/// Destroys every child of parent that carries a T, detached at once so a Layout in the same
	/// frame sees only new children, and empties the list.
	/// </summary>
	public void Clear<T>(Transform parent, List<T> list) where T : Component
	{
		List<Transform> children = new List<Transform>();
		foreach(Transform child in parent)
		{
			if(child.GetComponent<T>() != null)
			{
				children.Add(child);
			}
		}
		foreach(Transform child in children)
		{
			child.parent = null;
			Destroy(child.gameObject);
		}
		list.Clear();
	}

	public void AdjustScrollview(CScrollview scrollview, Camera camera, float contentHeight)
	{
		scrollview._Range = new Vector2(0, Mathf.Max(0, contentHeight - 2 * camera.orthographicSize));
	}

	/// <summary>
	/// Makes the camera show a band height units tall, top units below the top of the 640-wide
	/// screen. The camera's parent marks the top left corner of the content it shows.
	/// </summary>
	public void AdjustSizedScrollviewCamera(Camera camera, float top, float height)
	{
		float screenHeight = 640f / Camera.main.aspect;
		camera.orthographicSize = height / 2f;
		camera.rect = new Rect(0f, 1f - (top + height) / screenHeight, 1f, height / screenHeight);
		camera.transform.localPosition = camera.transform.localPosition.WithXY(320f, -height / 2f);
	}
}
