using UnityEngine;

/// <summary>
/// Moves one object to a target over a time, in its Update.
/// </summary>
public class CFlightAnimator : MonoBehaviour
{
	private Transform	flyer;
	private Transform	target;
	private Vector3		start;
	private float		time;
	private float		elapsed;

	public void Fly(GameObject obj, GameObject target, float time)
	{
		flyer = obj.transform;
		this.target = target.transform;
		start = flyer.position;
		this.time = time;
		elapsed = 0f;
	}

	private void Update()
	{
		if(flyer == null)
		{
			return;
		}
		elapsed += Time.deltaTime;
		flyer.position = Vector3.Lerp(start, target.position, Mathf.Clamp01(elapsed / time));
	}
}
