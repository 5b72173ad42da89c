/*
 * Tracks one over-time entry: Update adds frame time times _changeSpeed to a fractional total, and
 * SnapShot hands out whole units while keeping the remainder.
 */
using UnityEngine;

namespace Ixvovik{
	public class EotDetails
	{
		static int EOTID;
		bool _enabled;
		public int _targetID;
		public int _hitID;
		public float _changeSpeed;
		public float _duration;
		public float _currentTime;
		int _eotID;
		float _currentValue;
		
		public EotDetails(int hitID, int targetID, float changeSpeed, float totalTime)
		{
			_targetID = targetID;
			_hitID = hitID;
			_changeSpeed = changeSpeed;
			_duration = totalTime;
			_currentTime = 0;
			_currentValue = 0;
			_eotID = EOTID++;
			_enabled = true;
		}

		public bool Enabled {
			get {
				return _enabled;
			}
		}
		
		public int EotID {
			get {
				return _eotID;
			}
		}

		public bool Update(float deltaTime){
			if (_enabled) {
				_currentTime += Time.deltaTime;
				// A non-positive _duration never expires; otherwise the entry disables once
				// elapsed time passes it.
				if (_currentTime > _duration && _duration > 0) {
					deltaTime = _duration - _currentTime;
					_enabled = false;
				}
				_currentValue += Time.deltaTime * _changeSpeed;
			}
			return true;
		}

		public int SnapShot()
		{
			// The cast truncates toward zero: 2.7 returns 2 and keeps 0.7, while -2.7 returns -2
			// and keeps -0.7.
			int temp = (int)_currentValue;
			_currentValue -= temp;
			return temp;
		}
	}
}
