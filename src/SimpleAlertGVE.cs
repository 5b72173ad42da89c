/*
 * Runs the waiting counter for a GVE match. Init resets the timer, locks the cancel button and
 * starts the looping match-loading music. Update counts the elapsed seconds in unscaled time, so
 * the counter keeps going while the game is paused, and disabling the component stops the music.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleAlertGVE : MonoBehaviour {

	public Text _counter;

	private float _showTime = 20;
	private float _minShowTime = 10;
	private float _timeCount;

	public Button _cancelButton;

	public void Init()
	{
		_timeCount = _showTime;
		_counter.text = ((int)_timeCount).ToString();
		_cancelButton.interactable = false;
		UIAudioManager.Instance.StopBgMusic();
		UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Ef_PK_Match_Loading, 0.5f, true);
	}

	// Update is called once per frame
	public void Update () {
		if (enabled)
		{
			float delta = Time.unscaledDeltaTime;
			// Capping each step at 0.3 s means a long frame stall moves the timer forward by at
			// most 0.3 s.
			if(delta > 0.3f)
				delta = 0.3f;
			_timeCount -= delta;
			// The timer starts at 20, so this threshold is reached after 40 seconds of waiting. It
			// then sends GVECancel on each frame for as long as the component stays enabled.
			if(_timeCount < -20)
			{
				OnCancel ();
			}
			// Shows elapsed time as 20 minus the remaining value. For example, 15 left gives 5 and
			// "0:05", and 5 left gives 15 and "0:15".
			if(_timeCount >= 10)
				_counter.text = "0:0" + ((int)(20 - _timeCount)).ToString();
			else
				_counter.text = "0:" + ((int)(20 - _timeCount)).ToString();
		}
	}

	public void OnCancel()
	{
		EventDispatcher.SendEvent ("GVECancel");
	}

	public void OnDisable()
	{
		UIAudioManager.Instance.StopBgMusic();
	}
}
