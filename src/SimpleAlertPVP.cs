/*
 * Runs the waiting counter for a PVP auto-match. Init resets the timer to 20, locks the cancel
 * button, shows the 1v1 or 2v2 banner for the current room mode and starts the looping
 * match-loading music. Update counts elapsed seconds in unscaled time and asks for cancellation
 * once waiting runs long. Disabling the component stops the music.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleAlertPVP : MonoBehaviour {

	public Text _counter;
	
	private float _showTime = 20;
	private float _minShowTime = 10;
	private float _timeCount;
	
	public Button _cancelButton;

	public GameObject _1v1;
	public GameObject _2v2;

	public void Init()
	{
		_timeCount = _showTime;
		_counter.text = ((int)_timeCount).ToString();
		_cancelButton.interactable = false;
		// Every mode other than RoomMode_1v1 shows the 2v2 banner.
		if (RoomManager.Instance.CurrentRoomMode == RoomMode.RoomMode_1v1)
		{
			_1v1.SetActive (true);
			_2v2.SetActive (false);
		}
		else
		{
			_1v1.SetActive (false);
			_2v2.SetActive (true);
		}

		UIAudioManager.Instance.StopBgMusic();
		UIAudioManager.Instance.PlayBgMusic(UIAudioDefs.Ef_PK_Match_Loading, 0.5f, true);
	}
	
	// Update is called once per frame
	public void Update () {
		if (enabled)
		{
			// Unscaled time keeps counting while timeScale is zero. The clamp below limits a
			// single stalled frame to 0.3 s.
			float delta = Time.unscaledDeltaTime;
			if(delta > 0.3f)
				delta = 0.3f;
			_timeCount -= delta;
			// Reached after 40 seconds of waiting, since 20 counts down to -20. AutomatchCancel is
			// then sent on each frame until the component is disabled.
			if(_timeCount < -20)
			{
				OnCancel ();
			}
			// Prefixes a zero while fewer than 10 seconds have passed. For example, 12.4 left
			// gives "0:07", and 3 left gives "0:17".
			if(_timeCount >= 10)
				_counter.text = "0:0" + ((int)(20 - _timeCount)).ToString();
			else
				_counter.text = "0:" + ((int)(20 - _timeCount)).ToString();
		}
	}
	
	public void OnCancel()
	{
		EventDispatcher.SendEvent ("AutomatchCancel");
	}
	
	public void OnDisable()
	{
		UIAudioManager.Instance.StopBgMusic();
	}
}
