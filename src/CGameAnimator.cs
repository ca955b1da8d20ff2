using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The game screen's tweens. Each runs as a coroutine over its time; clearing its run flag stops
/// it where it is.
/// </summary>
public class CGameAnimator : MonoBehaviour
{
	public float		_RotateCoinTime = 0.6f;
	public float		_PopCoinTime = 0.4f;
	public float		_PopProgressLevelTime = 0.6f;

	public bool			flightRun;
	public bool			popCoinRun;
	public bool			blinkRun;
	public bool			attractRun;

	private IEnumerator	blink;

	public void Wiggle(GameObject obj)
	{
		Transform t = obj.transform;
		Vector3 start = t.localPosition;
		StartCoroutine(Tween(0.4f, null, p => t.localPosition = start + Vector3.right * 12f * Mathf.Sin(p * 6f * Mathf.PI) * (1f - p)));
	}

	/// <summary>
	/// Three pulses of the object's scale.
	/// </summary>
	public void Attract(GameObject obj)
	{
		attractRun = true;
		Transform t = obj.transform;
		Vector3 start = t.localScale;
		StartCoroutine(Tween(1.2f, () => attractRun, p => t.localScale = start * (1f + 0.15f * Mathf.Abs(Mathf.Sin(p * 3f * Mathf.PI))), () => attractRun = false));
	}

	public void PopIcon(GameObject obj)
	{
		Pop(obj, 0.4f, null, null);
	}

	public void RotateCoin(GameObject obj)
	{
		Transform t = obj.transform;
		Vector3 start = t.localEulerAngles;
		StartCoroutine(Tween(_RotateCoinTime, null, p => t.localRotation = Quaternion.Euler(start.x, start.y + 360f * p, start.z)));
	}

	public void Fly(GameObject obj, GameObject target, float time)
	{
		flightRun = true;
		Transform t = obj.transform;
		Vector3 start = t.position;
		StartCoroutine(Tween(time, () => flightRun, p => t.position = Vector3.Lerp(start, target.transform.position, p), () => flightRun = false));
	}

	public void Resize(GameObject obj, float scale, float time)
	{
		Transform t = obj.transform;
		Vector3 start = t.localScale;
		StartCoroutine(Tween(time, null, p => t.localScale = Vector3.Lerp(start, Vector3.one * scale, p)));
	}

	public void PopCoin(GameObject obj)
	{
		popCoinRun = true;
		Pop(obj, _PopCoinTime, () => popCoinRun, () => popCoinRun = false);
	}

	public void PopProgress(GameObject obj)
	{
		Pop(obj, _PopProgressLevelTime, null, null);
	}

	/// <summary>
	/// Fades the sprite's alpha down and up while blinkRun; a new blink replaces the running one.
	/// </summary>
	public void Blink(FUISpriteBase sprite)
	{
		if(blink != null)
		{
			StopCoroutine(blink);
		}
		blinkRun = true;
		blink = Tween(float.PositiveInfinity, () => blinkRun, p => sprite.ChangeColor(sprite._Color.WithAlpha(Mathf.Lerp(1f, 0.2f, Mathf.PingPong(Time.time * 2f, 1f)))));
		StartCoroutine(blink);
	}

	private void Pop(GameObject obj, float time, Func<bool> running, Action done)
	{
		Transform t = obj.transform;
		Vector3 start = t.localScale;
		StartCoroutine(Tween(time, running, p => t.localScale = start * (1f + 0.3f * Mathf.Sin(p * Mathf.PI)), done));
	}

	/// <summary>
	/// Calls step with the progress 0..1 each frame until time has passed, then done; stops at
	/// once when running turns false.
	/// </summary>
	private IEnumerator Tween(float time, Func<bool> running, Action<float> step, Action done = null)
	{
		float start = Time.time;
		float progress = 0f;
		while(progress < 1f)
		{
			if(running != null && !running())
			{
				yield break;
			}
			progress = Mathf.Clamp01((Time.time - start) / time);
			step(progress);
			yield return null;
		}
		if(done != null)
		{
			done();
		}
	}
}
