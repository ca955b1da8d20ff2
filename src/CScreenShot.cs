using UnityEngine;
using System;

/// <summary>
/// Screen shot.
/// </summary>
public class CScreenShot : MonoBehaviour {
    /// <summary>
    /// The other camera to use for taking screenshots.
    /// </summary>
    public Camera _OtherCamera;

    /// <summary>
    /// Whether whe have just enabled a camera and should take a screenshot.
    /// </summary>
    private bool _Target = false;
    
    /// <summary>
    /// Used screen rectangle.
    /// </summary>
    private Rect _ScreenRect;

    /// <summary>
    /// The callback to take a texture as argument.
    /// </summary>
    private Action<Texture2D> _Callback = null;

    /// <summary>
    /// Runs after this camera renders, so ReadPixels reads the frame just drawn; the component must
    /// sit on a camera.
    /// </summary>
    private void OnPostRender() {
        if(_Callback != null) {
            //Create a new texture with the width and height of the screen
            Texture2D texture = new Texture2D((int)_ScreenRect.width, (int)_ScreenRect.height);
            texture.wrapMode = TextureWrapMode.Clamp;
            //Read the pixels in the Rect starting at 0,0 and ending at the screen's width and height
            texture.ReadPixels(_ScreenRect, 0, 0, false);
            texture.Apply();
            _Callback(texture);
            // Cleared so later renders capture nothing; if the callback throws, it stays set and
            // the next render captures again.
            _Callback = null;
        }
    }

    /// <summary>
    /// Renders the camera and takes a screenshot after rendering.
    /// </summary>
    /// <param name="screenRect">Screen rect.</param>
    /// <param name="onCompleted">On completed.</param>
    public void GetScreenShotForce(Rect screenRect, Action<Texture2D> onCompleted) {
        _ScreenRect = screenRect;
        _Callback = onCompleted;
        // OnPostRender runs inside this call, so the callback fires before it returns.
        camera.Render();
    }
}
