/*
 * Stores a colour in _Color and, when the object has a renderer, applies that colour to its
 * material.
 */
using UnityEngine;

public class FUISpriteBase : MonoBehaviour
{
	public Color _Color = Color.white;

	public virtual void ChangeColor(Color color)
	{
		_Color = color;
		if(renderer != null)
		{
			renderer.material.color = color;
		}
	}
}
