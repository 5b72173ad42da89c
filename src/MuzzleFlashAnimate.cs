using UnityEngine;

/// <summary>
/// The muzzle flash: shown for a moment on each shot, turned to a random roll so flashes differ.
/// </summary>
public class MuzzleFlashAnimate : MonoBehaviour
{
	public GameObject flash;

	private float _hideTime;

	public void Play(float duration)
	{
		flash.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
		flash.SetActive(true);
		_hideTime = Time.time + duration;
	}

	void Update()
	{
		if (_hideTime > 0 && Time.time >= _hideTime)
		{
			_hideTime = 0;
			flash.SetActive(false);
		}
	}
}
