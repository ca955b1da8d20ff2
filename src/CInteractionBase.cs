/*
 * Base behaviour whose _GameLogic property fetches the shared CGameLogic instance on every read.
 */
using UnityEngine;

public class CInteractionBase : MonoBehaviour
{
	public CGameLogic _GameLogic
	{
		get { return CGameLogic.GetInstance(); }
	}
}
