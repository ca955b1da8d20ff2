/*
 * Records a high-resolution image sequence. F9 slows game time to _TimeScale and starts a new
 * numbered take, and F10 restores normal speed. While recording, game time since the take began is
 * mapped to frames at 30 per second, and a shot is taken each time that frame number advances.
 */
using UnityEngine;

public class CHiresAnimationGenerator : MonoBehaviour 
{
	public CScreenshotMaker _ScreenShotMaker;
	public float _TimeScale = 0.025f;

	bool _Recording = false;
	float _RecordingTime = 0;
	int _TakeIndex = 0;
	int _ImageIndex = 0;

	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.F9) && !_Recording)
		{
			Time.timeScale = _TimeScale;

			_Recording = true;
			_RecordingTime = Time.time;
			_TakeIndex++;
			_ImageIndex = 0;
		}

		if(Input.GetKeyDown(KeyCode.F10) && _Recording)
		{
			Time.timeScale = 1;
			_Recording = false;
		}

		if(_Recording)
		{
			// For example, 0.1 seconds of game time into the take gives frame 3.
			int frameIndex = (int)((Time.time - _RecordingTime) * 30);

			// More than one frame passing between two updates means images for the frames in
			// between are never taken.
			if(frameIndex - _ImageIndex > 1)
				Debug.LogError("Error, skipping frames!");

			if(frameIndex > _ImageIndex)
			{				
				_ImageIndex = frameIndex;
				_ScreenShotMaker.TakeHiResShot(string.Format("Take{0:00}_frame{1:000}", _TakeIndex, _ImageIndex));
			}				
		}	
	}
}
