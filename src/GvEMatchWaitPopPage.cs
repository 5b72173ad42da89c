using System;
using UnityEngine;

/// <summary>
/// Waits for a co-op battle to start: auto_match asks the server for team mates, room_match starts
/// the room letting the server fill the free places, room_go starts it with its members. The page
/// shows the time waited and, once the battle starts, closes and enters it.
/// </summary>
public class GvEMatchWaitPopPage : PopPageBase
{
	public enum WaitType
	{
		auto_match,
		room_match,
		room_go,
	}

	/// <summary>
	/// True while a wait page is open; invitations are not popped over it.
	/// </summary>
	public static bool IsInWaitPage { get; private set; }

	public Label lbTime;

	private int _stageId;
	private WaitType _waitType;
	private bool _isMatching = false;
	private float _waitTime = 0f;
	private Action _closeCall;

	public override void Init(params object[] options)
	{
		base.Init(options);
		_stageId = (int)options[0];
		_waitType = (WaitType)options[1];
		IsInWaitPage = true;
		RefreshTime();
	}

	public void SetCloseCall(Action closeCall)
	{
		_closeCall = closeCall;
	}

	public void StartMatch()
	{
		_isMatching = true;
		_waitTime = 0f;
		switch (_waitType)
		{
			case WaitType.auto_match:
				GVERoomManager.Instance.AutoMatchTeamMate();
				break;
			case WaitType.room_match:
				GVERoomManager.Instance.StartRoom(true);
				break;
			case WaitType.room_go:
				GVERoomManager.Instance.StartRoom(false);
				break;
		}
	}

	public bool IsMatching()
	{
		return _isMatching;
	}

	/// <summary>
	/// Takes the room's events while matching. The start of the battle is handled here: the page
	/// closes and the battle loads. Other events are left to the page below.
	/// </summary>
	public bool OnRoomEvent(GVERoomEvent roomEvent, params object[] options)
	{
		if (roomEvent != GVERoomEvent.GameStart)
		{
			return false;
		}
		_isMatching = false;
		Close();
		GVERoomManager.Instance.OnStartGame();
		return true;
	}

	/// <summary>
	/// Cancelling an auto match drops the session it was made for; a room stays as it is.
	/// </summary>
	public void OnClickCancelBtn()
	{
		if (_isMatching && _waitType == WaitType.auto_match)
		{
			GVERoomManager.Instance.Clear();
		}
		_isMatching = false;
		Close();
	}

	public override void Close()
	{
		IsInWaitPage = false;
		Action closeCall = _closeCall;
		_closeCall = null;
		if (closeCall != null)
		{
			closeCall();
		}
		base.Close();
	}

	void Update()
	{
		if (!_isMatching)
		{
			return;
		}
		int before = (int)_waitTime;
		_waitTime += Time.deltaTime;
		if ((int)_waitTime != before)
		{
			RefreshTime();
		}
	}

	private void RefreshTime()
	{
		if (lbTime != null)
		{
			int seconds = (int)_waitTime;
			lbTime.Text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
		}
	}
}
