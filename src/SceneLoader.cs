using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	/// <summary>
	/// Set when the screen is wider than the 1024-pixel render texture; the game then takes the
	/// 2048 texture and the IconsHD icons.
	/// </summary>
	public static bool _IsHires;

	private void Awake()
	{
		_IsHires = Screen.width > 1024;
	}
}
