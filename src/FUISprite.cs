/*
 * A FUISpriteBase with no members of its own; it is coloured through ChangeColor.
 */
using UnityEngine;

public class FUISprite : FUISpriteBase
{
}
