/*
 * Animates one row of the challenge surpass ranking. MoveTo or Move sets a target local y, a delay
 * and a per-frame step. Update slides the row once the delay has passed until the distance is
 * covered, then snaps it to the target and calls the finish callback. The row also plays an arrow
 * animation, shows player data and can display its rank shifted by one. Stop cancels a move
 * without calling back.
 */
using System;
using UnityEngine;

public class SurpassItem : MonoBehaviour
{
	public PlayerIconWidget _play;

	public Label _name;

	public Label _score;

	public Label _rankIdx;

	public Animator _animator;

	private float _endPosY;

	private float _totalDis;

	private float _delayTime;

	private float _speed;

	private SurpassAniState _state;

	private Action<SurpassItem> _aniFinish = null;

	private bool _willDelete = false;

	private int _direction = 1;

	private float _currentDis;

	private float _currentTime;

	private int _rank = 0;

	private void Awake()
	{
		_rankIdx.Text = "0";
		_rank = 0;
	}

	private void Update()
	{
		if (_state != SurpassAniState.move)
		{
			return;
		}
		_currentTime += Time.deltaTime;
		if (!(_currentTime < _delayTime))
		{
			// The step is a fixed amount per frame and is not scaled by deltaTime. E.g. distance
			// 100 at step 10 moves on nine frames (90 units) and snaps to the target on the tenth.
			_currentDis += _speed;
			if (_currentDis >= _totalDis)
			{
				base.transform.localPosition = new Vector3(base.transform.localPosition.x, _endPosY, base.transform.localPosition.z);
				// The state is reset before the callback, so a MoveTo called from inside the
				// callback starts the next move.
				_state = SurpassAniState.none;
				if (_aniFinish != null)
				{
					_aniFinish(this);
				}
			}
			else
			{
				base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y + _speed * (float)_direction, base.transform.localPosition.z);
			}
		}
	}

	public void PlayAni(float speed = 1f)
	{
		if (_animator != null)
		{
			// A zero-length crossfade switches to the arrow state at once.
			_animator.CrossFadeInFixedTime(Animator.StringToHash("Base Layer.ChallengeSurpassArrow"), 0f);
			_animator.speed = speed;
		}
	}

	public void Move(float dis, float delayTime, float speed, Action<SurpassItem> callback)
	{
		MoveTo(base.transform.localPosition.y + dis, delayTime, speed, callback);
	}

	public void MoveTo(float posY, float delayTime, float speed, Action<SurpassItem> callback)
	{
		_endPosY = posY;
		// The direction is +1 when the target is at or above the current y, and -1 otherwise.
		if (base.transform.localPosition.y - posY <= 0f)
		{
			_direction = 1;
		}
		else
		{
			_direction = -1;
		}
		_totalDis = Mathf.Abs(base.transform.localPosition.y - posY);
		_currentDis = 0f;
		_delayTime = delayTime;
		_currentTime = 0f;
		_aniFinish = callback;
		_speed = speed;
		_state = SurpassAniState.move;
	}

	public void SetData(string icon, int vip, string name, int score, int rankIdx)
	{
		_play.Refresh(icon, vip);
		_name.Text = name.ToString();
		_score.Text = score.ToString();
		_rankIdx.Text = rankIdx.ToString();
		_rank = rankIdx;
	}

	/// <summary>
	/// Only the label changes; _rank stays as set, so repeated calls show the same value.
	/// </summary>
	public void UpRankIndex()
	{
		int rank = _rank;
		_rankIdx.Text = (rank - 1).ToString();
	}

	public void DownRankIndex()
	{
		int rank = _rank;
		_rankIdx.Text = (rank + 1).ToString();
	}

	public bool GetWillDelete()
	{
		return _willDelete;
	}

	public void SetWillDelete(bool bDel)
	{
		_willDelete = bDel;
	}

	public void Stop()
	{
		_aniFinish = null;
		_state = SurpassAniState.none;
	}
}
