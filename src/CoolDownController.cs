/*
 * Drives a cooldown display on the attached Image: ShowCoolDown starts a countdown, FixedUpdate
 * shrinks fillAmount to zero and then fires callback once, and StopCoolDown ends it early without
 * firing callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoolDownController : MonoBehaviour 
{
	public float _cdTime;
	Image _image;
	float _timer;

	public bool IsCoolDown
	{
		get
		{
			return _timer <= 0;
		}
	}
	
	void Awake()
	{
		_image = gameObject.GetComponent<Image>();
	}

	public void ShowCoolDown(float cdTime)
	{
		_cdTime = cdTime;
		_timer = cdTime;
	}

	public void StopCoolDown()
	{
		_timer = 0;
		if (_image == null) {
			Debug.Log("StopCoolDown null");
		}
		else {
			_image.fillAmount = 0;
		}
		callback = null;
	}

	public System.Action callback;
	void FixedUpdate()
	{
		if (_timer > 0) {
			_timer -= Time.deltaTime;
			// Fill is the remaining fraction, e.g. cdTime 4 after 1 s gives 0.75.
			_image.fillAmount = _timer / _cdTime;
			
			if (_timer <= 0) {
				_timer = 0;
				if (callback != null) {
					callback ();
					callback = null;
				}
			}
		}
	}
}
