/*
 * Popup that lists, per player, the stage awards from a GVE result, with up to four tab buttons to
 * switch between players. Init caps the player count at four and resets to the first tab. Each tab
 * click clamps the index and rebuilds both the button row and the award list. The award list is
 * rebuilt from scratch: old widgets are removed, then one GveResultAwardItemWidget is spawned per
 * stage entry that has items, and the container height is re-measured after each spawn.
 */
using Ixvovik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 	我方战果 - 道具详情
/// </summary>
public class GVEResultAwardPopPage : PopPageBase
{
	public Label _lbTitle;

	public Button[] _btnPlayers;
	public Image[] _imgBtnBgs;
	public Sprite[] _btnNormals;
	public Sprite[] _btnSelects;

	public Label[] _lbPlayerNames;

	public RectTransform _rtAwards;
	public GameObject _awardPrefab;

    private List<GVEPlayer> _players;
	private int _count;
	private int _currIndex;

	public void Init(List<GVEPlayer> players)
	{
        _players = players;
		_currIndex = 0;
		if (_players != null) {
			_count = _players.Count;
			// Capped at four because RefreshBtn drives a fixed set of four buttons, names and
			// sprite pairs.
			_count = Mathf.Min (_count, 4);
		}
		RefreshData ();
		RefreshUI ();
	}
		
	public void OnClickTapBar(int idx)
	{
		_currIndex = idx;
		// Clamps an out-of-range tab index to the last shown player, e.g. idx 5 with three players
		// gives 2.
		_currIndex = Mathf.Min (_currIndex, _count - 1);
		RefreshData ();
		RefreshUI ();
	}

	public void OnClickClose()
	{
		Close ();
	}

	private void RefreshData()
	{
		
	}

	// UI ---------------------------------------------------
	private void RefreshUI()
	{
		RefreshBtn ();
		RefreshItem ();
	}

	private void RefreshBtn()
	{
		// Hides all four buttons first so slots beyond _count stay hidden; the button arrays must
		// hold at least four entries.
		for (int i = 0; i < 4; i++) {
			_btnPlayers [i].gameObject.SetActive (false);
		}

		for (int i = 0; i < _count; i++) {
			_btnPlayers [i].gameObject.SetActive (true);
            _lbPlayerNames [i].Text = _players [i].MemInfo.name;
            if (_currIndex == i)
				_imgBtnBgs [i].overrideSprite = _btnSelects[i];
			else 
				_imgBtnBgs [i].overrideSprite = _btnNormals[i];
		}
	}

	private void RefreshItem()
	{
		DestoryAllChild (_rtAwards);
        GVEPlayer player = _players[_currIndex];
        // Stage entries with an empty awards list are skipped, so they get no row.
        for (int i = 0; i < player.levelAwards.Count; i++) {
            if (player.levelAwards[i].awards.Count > 0)
            {
                Add(player.levelAwards[i]);
            }
		}
	}

	private void Add(StageLevelAward sla)
	{
		GameObject go = GameObject.Instantiate (_awardPrefab) as GameObject;
		RectTransform rectTransform = go.GetComponent<RectTransform> ();
		rectTransform.SetParent (_rtAwards, false);

		GveResultAwardItemWidget gveResultAwardItemWidget = go.GetComponent<GveResultAwardItemWidget> ();
		gveResultAwardItemWidget.Init (sla);

		// Resizing after every add keeps _rtAwards as tall as its grid content.
		float gridHeight = UiUtil.GetGridHeight (_rtAwards);
		_rtAwards.sizeDelta = new Vector2 (_rtAwards.sizeDelta.x, gridHeight);
	}

	private void DestoryAllChild(Transform tf)
	{
		for (int i = 0; i < tf.childCount; i++) {
			Destroy (tf.GetChild (i).gameObject);
		}
		// Destroy only takes effect at end of frame, so DetachChildren removes the children now
		// and the grid height measured in Add ignores the old widgets.
		tf.DetachChildren ();
	}
}
