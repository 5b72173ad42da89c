using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;

/// <summary>
/// Activity page.
/// </summary>
public class ActivityPage : PageBase 
{
	// Live in prefab
	public TapBarWidget _tapBar;
	public RectTransform _rtTap;
	public GameObject _itemObj;
	public ActivityContent1 _content1;
	public ActivityContent2 _content2;

	/// <summary>
	/// Init the specified options.
	/// </summary>
	/// <param name="options">Options.</param>
	public override void Init(params object[] options)
	{
		base.Init(options);
		RefreshUI();
	}
	
	/// <summary>
	/// Raises the enter event.
	/// </summary>
	protected override void OnEnter()
	{
		// This calls the base enter handler.
		base.OnEnter();
		RefreshUI();
	}
	
	/// <summary>
	/// Raises the exit event.
	/// </summary>
	protected override void OnExit()
	{
		base.OnExit();
	}
	
	/// <summary>
	/// Raises the click tap event.
	/// </summary>
	/// <param name="egd">Egd.</param>
	public void OnClickTap(EventGroupData egd)
	{
		if(egd != null)
		{
			if(egd._config.disp_type == 1)
			{
				_content1.gameObject.SetActive(true);
				_content2.gameObject.SetActive(false);
				_content1.SetData(egd);
			}
			else if(egd._config.disp_type == 2)
			{
				_content1.gameObject.SetActive(false);
				_content2.gameObject.SetActive(true);
				_content2.SetData(egd);
			}
		}
	}

	/// <summary>
	/// Refreshs the user interface.
	/// </summary>
	void RefreshUI()
	{
		// Old tab widgets are removed before the rebuild so buttons are not duplicated.
		DestoryAllChild(_rtTap);
		// GetEventGroup also prunes expired groups, so tabs only show active events.
		List<EventGroupData> eventGroupArray = ActivityManager.Instance.GetEventGroup();
		if(eventGroupArray != null && eventGroupArray.Count > 0)
		{
			_tapBar._buttons = null;
			// The button array is sized to the group count before Add fills it by index.
			_tapBar._buttons = new Button[eventGroupArray.Count];
			for(int i=0; i<eventGroupArray.Count; i++)
			{
				Add(i, eventGroupArray[i]);
			}
			_tapBar.ReLoad(0);
			// The first tab is selected and its content shown; with no groups the old content
			// panel stays as it was.
			OnClickTap(eventGroupArray[0]);
		}
	}

	/// <summary>
	/// Add the specified idx and egd.
	/// </summary>
	/// <param name="idx">Idx.</param>
	/// <param name="egd">Egd.</param>
	void Add(int idx, EventGroupData egd)
	{
		GameObject itemObj = GameObject.Instantiate(_itemObj);
		itemObj.transform.SetParent(_rtTap, false);
		ActivityItemWidget itemWidget = itemObj.GetComponent<ActivityItemWidget>();
		itemWidget.Init(this, egd);
		_tapBar._buttons[idx] = itemWidget._btnTap;
		
		// The tab container is resized after each add so it fits all the tabs.
		float height = UiUtil.GetGridHeight(_rtTap);
		_rtTap.sizeDelta = new Vector2(_rtTap.sizeDelta.x, height);
	}

	/// <summary>
	/// Destorys all child.
	/// </summary>
	/// <param name="tf">Tf.</param>
	void DestoryAllChild(Transform tf)
	{
		// Destroy is deferred, so the index loop sees a stable child count; DetachChildren then
		// empties the transform at once.
		for (int i=0; i<tf.childCount; ++i) 
		{
			GameObject.Destroy(tf.GetChild(i).gameObject);
		}
		tf.DetachChildren();
	}
}
