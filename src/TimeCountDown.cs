/*
 * Counts down a TimeSpan once per second in Update and writes it to a Text in one of four formats,
 * with optional prefix and suffix words. Remaining time can come from a UTC start time and
 * duration through TimeUtil, or be given directly in seconds. When the span reaches zero, the done
 * callback runs once and the countdown stops.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TimeCountDown : MonoBehaviour {
	
	public Text _txt;
	
	private TimeSpan _ts;
	private float _lastTime;
	private bool _countdown;
	private TimeDisplayType _displayType;
	private System.Action _delegate;

	private string _preWord = string.Empty;
	private string _sufWord = string.Empty;


	public bool IsCountdown{
		set{ _countdown = value; }
		get{ return _countdown; }
	}

	public float LastTime{
		get{ return _lastTime;}
	}

	public void Init(int since1970SecUtc, int expireSec, TimeDisplayType type = TimeDisplayType.h_m_s, Action dg = null){
		Reset(since1970SecUtc, expireSec, type, dg);
	}


	public void Reset(int since1970SecUtc, int expireSec, TimeDisplayType type = TimeDisplayType.h_m_s, Action dg = null){
		double remainSec = TimeUtil.GetRemainTimeWithSince1970SecUtc(since1970SecUtc, expireSec);
		InitWithRemainSec((int)remainSec, type, dg);
	}
	
	public void InitWithRemainSec(int remainSec, TimeDisplayType type = TimeDisplayType.h_m_s, Action dg = null){
		ResetWithRemainSec(remainSec, type, dg);
	}

	
	public void ResetWithRemainSec(int remainSec, TimeDisplayType type = TimeDisplayType.h_m_s, Action dg = null){
		// Clears any earlier callback first so a reset never fires the callback of a previous
		// countdown.
		_delegate = null;
		IsCountdown = true;
		// With a non-positive time and a callback, the callback runs immediately and nothing is
		// displayed. Without a callback, the value is shown as is, and IsDone is already true.
		if(remainSec <= 0 && dg != null){
			_ts = TimeSpan.Zero;
			IsCountdown = false;
			dg();
			return;
		}
		_ts = TimeSpan.FromSeconds(remainSec);
		_displayType = type;
		DisplayTime();
		SetDoneDelegate(dg);
	}
	
	public void SetPreWord(string preWord){
		_preWord = preWord;
	}

	public void SetSufWord(string sufWord){
		_sufWord = sufWord;
	}
	
	
	private void SetDoneDelegate(Action dg){
		_delegate = dg;
	}
	
	private bool IsDone(){
		if(_ts.Ticks <= 0){
			return true;
		}
		return false;
	}
	
	private void  Subtract(int sec){
		TimeSpan ts = TimeSpan.FromSeconds(sec);
		_ts = _ts.Subtract(ts);
	}


	private void DisplayTime(){
		
		string str = string.Empty;
		if(_displayType == TimeDisplayType.h_m_s){
			// Folds whole days into the hour field, so 1 day, 2 h, 3 min and 4 s shows as
			// "26:03:04".
			int hour = _ts.Days * 24 + _ts.Hours;
			str = string.Format("{0}{1:00}:{2:00}:{3:00}{4}",_preWord, hour , _ts.Minutes, _ts.Seconds,_sufWord);
		}else if(_displayType == TimeDisplayType.d){
			// Rounds partial days up, so 1.2 days shows as 2.
			str = string.Format("{0}{1}{2}",_preWord,(int)Math.Ceiling(_ts.TotalDays),_sufWord);
		}else if(_displayType == TimeDisplayType.d_h_m_s){
			str = string.Format ("{0}{1}day {2:00}:{3:00}:{4:00}{5}", _preWord, _ts.Days, _ts.Hours, _ts.Minutes, _ts.Seconds, _sufWord);
		}else if (_displayType == TimeDisplayType.d_h_m)
		{
			string strDay = string.Format(Ixvovik.Localization.Instance.GetText("shop031"), _ts.Days);
			string strHour = string.Format(Ixvovik.Localization.Instance.GetText("shop032"), _ts.Hours);
			// Adds a minute only when the minute field is 0 and seconds remain. For example,
			// 0:00:30 shows 1 minute, but 0:05:30 shows 5.
			int left = _ts.Minutes == 0 && _ts.Seconds > 0 ? _ts.Minutes + 1: _ts.Minutes;
			string strMilute = string.Format(Ixvovik.Localization.Instance.GetText("shop033"), left);
			str = string.Format("{0}{1}{2}{3}{4}", _preWord, strDay, strHour, strMilute, _sufWord);
		}
		if(_txt!=null){
			_txt.text = str;
		}
	}

	/// <summary>
	/// Adds the scaled deltaTime and takes off one second once the total reaches 1. It then resets
	/// to 0 and drops the extra, so a single 1.4 s frame counts as one second.
	/// </summary>
	void Update () {
		if(IsCountdown){
			if(!IsDone()){
				_lastTime += Time.deltaTime;
				if (_lastTime >= 1) {
					Subtract(1);
					DisplayTime();
					_lastTime = 0;
				}
			}else{
				// The callback runs once, and then counting stops.
				if(_delegate != null){
					_delegate();
					_delegate = null;
					IsCountdown = false;
				}
			}
		}
	}
}
