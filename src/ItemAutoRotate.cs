/*
 * Spins the object about its Y axis at _rotateSpeed degrees per second while _beRotate is true. X
 * and Z are written as zero.
 */
using UnityEngine;

public class ItemAutoRotate : MonoBehaviour
{
	public bool _beRotate;

	private Vector3 _currentR;

	public float _rotateSpeed = 120f;

 	private void Awake()
	{
		_currentR.y = transform.eulerAngles.y;
	}

	private void Update()
	{
		if (_beRotate)
		{
			_currentR.y = transform.eulerAngles.y;

			_currentR.y += _rotateSpeed * Time.deltaTime;
			// The modulo keeps y within plus or minus 360.
			_currentR.y = _currentR.y % 360;

			transform.eulerAngles = _currentR;
		}
	}
}
