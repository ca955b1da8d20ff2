/*
 * A FUISpriteBase that adds no members, so it is coloured only through ChangeColor.
 */
using UnityEngine;

public class FUISlicedSprite : FUISpriteBase
{
}
