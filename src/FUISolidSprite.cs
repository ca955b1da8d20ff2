/*
 * A FUISpriteBase that declares nothing more than the members it inherits.
 */
using UnityEngine;

public class FUISolidSprite : FUISpriteBase
{
}
