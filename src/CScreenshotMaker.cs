/*
 * Holds resolution and naming fields; TakeHiResShot only logs that screenshots need the standalone
 * platform.
 */
using UnityEngine;

public class CScreenshotMaker : MonoBehaviour
{
	bool takeHiResShot = false;
    public int resWidth = 2550;
    public int resHeight = 3300;

    private int _Index = 0;
	private string _Name;

	public void TakeHiResShot(string name)
	{
		Debug.Log("ERROR: Screenshots available only for standalone platform!");
	}
}
