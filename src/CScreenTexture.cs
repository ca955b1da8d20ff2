/*
 * Renders this object's camera once, then maps a rectangle of that render onto a target's material
 * through texture offset and scale, in a space 640 units wide.
 */
using UnityEngine;

/// <summary>
/// Render screen to texture.
/// </summary>
public class CScreenTexture : MonoBehaviour {

    /// <summary>
    /// Updates texture.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="rect">Rect.</param>
    public void UpdateTexture(GameObject target, Rect rect) {
        gameObject.SetActive(true);
        camera.Render();
        gameObject.SetActive(false);
        
        float widthRatio = Camera.main.aspect * rect.width / 640f;
        float heightRatio = rect.height * Camera.main.aspect / 640f;
        float x = (1f - widthRatio) / 2f;
        // For aspect 0.5625 and a 640 by 400 rect at y 0, the scale is 0.5625 by about 0.352, with
        // x 0.219 and y about 0.648, so the rect's top edge meets the texture's top.
        float y = 1f - Camera.main.aspect * (rect.y + rect.height) / 640f;
        
        target.renderer.material.mainTexture = camera.targetTexture;
        target.renderer.material.mainTextureOffset = new Vector2(x, y);
        target.renderer.material.mainTextureScale = new Vector2(widthRatio, heightRatio);
    }
}
