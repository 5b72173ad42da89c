/*
 * Animates the player's row climbing past friends in the challenge rank list. Init gets the
 * surpass index range from RankManager, fills a free pool from the cached items, places one rival
 * above the player's row and starts the first swap after one second. In a swap, the rival moves
 * down and the player moves up. When both finish, a new rival drops in if a higher entry remains,
 * the rows shift down, and the oldest row is sent off and returned to the pool. Each completed
 * step lowers _currScoreIndex by one, while _isInAni keeps steps from overlapping. Close reports
 * the total score to the rank list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeSurpassPage : PopPageBase 
{
	/// <summary>
	/// _ChangeSpaceY is how far the player's row rises in a swap; _ChangeSpaceY1 is the rival's
	/// offset above it and its fall distance.
	/// </summary>
	private float _ChangeSpaceY = 130f;
	private float _ChangeSpaceY1 = 120f;
	private float _changeDownSpeed = 40;
	private float _changeUpSpeed = 20;
	private float _dropSpeed = 100;
	public SurpassItem[] _surpassCacheItems;
	public SurpassItem _selfItem;
	public RectTransform[] _points;
	private float _delayTime = 0;
	private bool _isInAni = false;
	private int _currScoreIndex = 0;
	private int _beginIdx = 0;
	private int _endIdx = 0;
	private RankList _rankList;

	/// <summary>
	/// Items on screen in placement order, oldest first; both lists are taken from the front, so
	/// each behaves first in, first out.
	/// </summary>
	private List<SurpassItem> _useItems = new List<SurpassItem>();
	private List<SurpassItem> _noUseItems = new List<SurpassItem>();
	/// <summary>
	/// Items whose move callback is still pending; an animation stage ends when this list empties.
	/// </summary>
	private List<SurpassItem> _inAniItems = new List<SurpassItem>();

	public override void Init(params object[] options)
	{
		base.Init(options);
		Init();
	}

	public override void Close()
    {
        RankManager.Instance.ChangeUserScore(RankListMode.challenge,ChallengeBattleDataManager.Instance.TotalScore);
        base.Close();
    }

	public void Show()
	{
		gameObject.SetActive(true);
		
		Init();
	}

	public void Init()
	{
		for(int i = 0; i < _surpassCacheItems.Length; i++)
		{
			PushToNoUse(_surpassCacheItems[i]);
		}

		UserRoleInfo user = UserRoleManager.Instance.userRoleInfo;
		int score = ChallengeBattleDataManager.Instance.TotalScore;

		RankManager.Instance.GetChallengeSurpassIndex(score,out _beginIdx,out _endIdx);

		_rankList = RankManager.Instance.GetRankListData(RankType.friend, RankListMode.challenge);

		_currScoreIndex = _beginIdx;

		// A displayed rank is the list index plus 1, so the rival at _currScoreIndex shows +1 and
		// the player, one row below, shows +2.
		_selfItem.SetData(user.srvData.icon, user.srvData.vip, user.srvData.name, score, _currScoreIndex + 2);

		SurpassItem item = PopFromNoUse();
		Assert.Be(item != null, "Surpass ani error");
		PushToUse(item);
        item.transform.localPosition = new Vector3(_selfItem.transform.localPosition.x, _selfItem.transform.localPosition.y + _ChangeSpaceY1, _selfItem.transform.localPosition.z);
        SetDataFromCurrentIndex(item, _currScoreIndex + 1);

		_selfItem.PlayAni(1.8f);

		// The first swap starts after one second; later swaps start from OnClickOk.
		Invoke("ChangeItemAni", 1f);
	}

	public void OnClickSkip()
	{
		Close();
	}

	public void OnClickOk()
	{
		if(_isInAni)
		{
			return;
		}
		if(IsFinish())
		{
			Close();
			return;
		}

		ChangeItemAni();
	}

	bool IsFinish()
	{
		// The climb is finished once _currScoreIndex has dropped below _endIdx.
		return _currScoreIndex < _endIdx ? true : false;
	}

	void PushToUse(SurpassItem item)
	{
		_useItems.Add(item);
	}

	SurpassItem PopFromUse()
	{
		if(_useItems.Count <= 0)
		{
			return null;
		}
		SurpassItem itemResult = _useItems[0];
		_useItems.RemoveAt(0);

		return itemResult;
	}

	void PushToNoUse(SurpassItem item)
	{
		_noUseItems.Add(item);
	}

	SurpassItem PopFromNoUse()
	{
		if(_noUseItems.Count <= 0)
		{
			return null;
		}
		SurpassItem itemResult = _noUseItems[0];

		_noUseItems.RemoveAt(0);

		return itemResult;
	}

    RankItem GetNextRankItem()
    {
		// The next rival is the entry one index higher in the list; at index 0 none remains.
		int nextRankIdx = _currScoreIndex - 1;
		if(nextRankIdx < 0)
		{
            return null;
		}

		return _rankList.currWeekList[nextRankIdx];
    }

	void SetDataFromCurrentIndex(SurpassItem item, int rankIdx = -1)
	{
		SetData(_rankList.currWeekList[_currScoreIndex], item, rankIdx);
	}

	void SetData(RankItem ri, SurpassItem item, int rankIdx = -1)
	{
		Ixvovik.FriendInfo fi = FriendManager.Instance.GetFriendInfo(ri.id);
        if(fi != null)
        {
		    item.SetData(fi.InfoData.icon, fi.InfoData.vip, fi.InfoData.name, ri.score, rankIdx);
        }
        else
        {
            item.SetData("", 0, "", ri.score, rankIdx);
        }
	}

	void ChangeItemAni()
	{
		if(_isInAni)
		{
			return;
		}
		_isInAni = true;

		_inAniItems.Clear();
		// The last placed item is the rival directly above the player.
		SurpassItem item = _useItems[_useItems.Count - 1];
		SetDataFromCurrentIndex(item, _currScoreIndex + 1);
		_inAniItems.Add(item);
		item.Move(-_ChangeSpaceY1, _delayTime, _changeUpSpeed, OnChangeFinish);

		_selfItem.Move(_ChangeSpaceY, _delayTime, _changeUpSpeed, OnChangeFinish);
		_selfItem.PlayAni(1f);

		_inAniItems.Add(_selfItem);
	}

	void OnChangeFinish(SurpassItem item)
	{
		_inAniItems.Remove(item);
		// The player's row moves up one rank and the rival's moves down one.
		if(item == _selfItem)
		{
			item.UpRankIndex();
		}
		else
		{
			item.DownRankIndex();
		}
		// Continues only after both rows have moved: it drops a new rival if one remains,
		// otherwise the step ends here.
		if(_inAniItems.Count <= 0)
		{
			if(GetNextRankItem() != null)
			{
            	DropItemAni();
			}
			else
			{
				_currScoreIndex--;
				_isInAni = false;
			}
		}
        Debug.Log(">>>>> OnChangeFinish " + _inAniItems.Count);
	}

	void DropItemAni()
	{
		_inAniItems.Clear();

		SurpassItem item = PopFromNoUse();
		PushToUse(item);
		RankItem ri = GetNextRankItem();
		SetData(ri, item, _currScoreIndex);
		_inAniItems.Add(item);
		// The new item falls to _points[1] after a 0.5 second delay.
		item.MoveTo(_points[1].localPosition.y, 0.5f, _dropSpeed, OnDropFinish);
	}

	void OnDropFinish(SurpassItem item)
	{
		_inAniItems.Remove(item);
		if(_inAniItems.Count <= 0)
		{
			MoveItemAni();

		}
	}

	void MoveItemAni()
	{
		_inAniItems.Clear();
		// With one or two rows on screen, the oldest moves down to _points[3]. With three or more,
		// the oldest is flagged and sent to _points[4], and the next moves to _points[3]. The
		// player's row always goes to _points[2].
		if(_useItems.Count == 1)
		{
			SurpassItem item = _useItems[0];
			_inAniItems.Add(item);
			item.MoveTo(_points[3].localPosition.y, 0, _changeDownSpeed, OnMoveFinish);
		}
		else if(_useItems.Count == 2)
		{
			SurpassItem item = _useItems[0];
			_inAniItems.Add(item);
			item.MoveTo(_points[3].localPosition.y, 0, _changeDownSpeed, OnMoveFinish);
		}
		else if(_useItems.Count > 2)
		{
			SurpassItem item = _useItems[0];
			item.SetWillDelete(true);
			_inAniItems.Add(item);
			item.MoveTo(_points[4].localPosition.y, 0, _dropSpeed, OnMoveFinish);

			item = _useItems[1];
			_inAniItems.Add(item);
			item.MoveTo(_points[3].localPosition.y, 0, _changeDownSpeed, OnMoveFinish);
		}

		_inAniItems.Add(_selfItem);
		_selfItem.MoveTo(_points[2].localPosition.y, 0.1f, _changeDownSpeed, OnMoveFinish);
	}

	void OnMoveFinish(SurpassItem item)
	{
		// A flagged item leaves the on-screen list, goes back to the pool and is parked at
		// _points[0], ready for the next drop.
		if(item.GetWillDelete())
		{
			PushToNoUse(item);
			_useItems.Remove(item);
			item.transform.localPosition = new Vector3(_points[0].localPosition.x, _points[0].localPosition.y, _points[0].localPosition.z);
		}
		item.SetWillDelete(false);
		_inAniItems.Remove(item);

		if(_inAniItems.Count <= 0)
		{
			// All moves are done, so the step is complete and the player has climbed one rank.
			_currScoreIndex--;
			_isInAni = false;
		}
	}
}
