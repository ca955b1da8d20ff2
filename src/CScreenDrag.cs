using UnityEngine;

/// <summary>
/// Drag settings of a screen's fold; CGameLogic.OnResize sets the movement of the vertical ones.
/// </summary>
public class CScreenDrag : MonoBehaviour
{
	public EFoldDirection	_FoldDirection;
	public Vector2			_Movement;
}
