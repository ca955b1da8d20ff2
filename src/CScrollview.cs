using UnityEngine;

public class CScrollview : MonoBehaviour
{
	/// <summary>
	/// Lowest and highest y the content may be scrolled to; CBaseScreen.AdjustScrollview sets it.
	/// </summary>
	public Vector2 _Range;
}
