/*
 * Holds the primary, pressed-down and icon colours for one colour scheme type.
 */
using UnityEngine;
using System;

[Serializable]
public class CColorScheme
{
	public CGameLogic.EColorSchemeType	_Type;
	public Color						_Primary;
	public Color						_PressDown;
	public Color						_Icon;
}
