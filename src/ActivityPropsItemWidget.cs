/*
 * Shows one activity item: the text key of its go button, up to three reward slots, and either a
 * go button or a finished marker depending on the item's status. Init stores the data and draws
 * it. OnClickGo passes the item's go_type to ActivityManager.GoType.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

/// <summary>
/// Activity props item widget.
/// </summary>
public class ActivityPropsItemWidget : MonoBehaviour 
{
	/// <summary>
	/// Stays null until Init runs, and OnClickGo ignores clicks while it is null.
	/// </summary>
	EventItemData _data;
	
	public Label _lbGoTxt;
	public Image _imgFinish;
	public Button _btnGO;
	public VipRewardsItemWidget[] _items;

	/// <summary>
	/// Init the specified eid.
	/// </summary>
	/// <param name="eid">Eid.</param>
	public void Init(EventItemData eid)
	{
		_data = eid;
		RefreshUI();
	}
	
	/// <summary>
	/// Raises the click go event.
	/// </summary>
	public void OnClickGo()
	{
		if(_data != null)
		{
			ActivityManager.Instance.GoType(_data._config.go_type);
		}
	}

	/// <summary>
	/// Refreshs the user interface.
	/// </summary>
	void RefreshUI()
	{
		if(_data != null)
		{
			_lbGoTxt.Key = _data._config.go_txt;
			// Every slot is hidden first so that slots whose item id is 0 or less stay hidden.
			// _items needs at least three entries whenever item3_id is set.
			for(int i=0; i<_items.Length; i++)
			{
				_items[i].gameObject.SetActive(false);
			}

			if(_data._config.item1_id > 0)
			{
				_items[0].gameObject.SetActive(true);
				_items[0].Init(_data._config.item1_id, _data._config.item1_rev_id, _data._config.item1_num);	
			}

			if(_data._config.item2_id > 0)
			{
				_items[1].gameObject.SetActive(true);
				_items[1].Init(_data._config.item2_id, _data._config.item2_rev_id, _data._config.item2_num);	
			}

			if(_data._config.item3_id > 0)
			{
				_items[2].gameObject.SetActive(true);
				_items[2].Init(_data._config.item3_id, _data._config.item3_rev_id, _data._config.item3_num);	
			}

			// Status 0 hides both the button and the marker, 1 shows the go button, and 2 shows
			// the finished marker.
			_btnGO.gameObject.SetActive(false);
			_imgFinish.gameObject.SetActive(false);
			if(_data._status == 1)
			{
				_btnGO.gameObject.SetActive(true);
			}
			else if(_data._status == 2)
			{
				_imgFinish.gameObject.SetActive(true);
			}
		}
	}
}
