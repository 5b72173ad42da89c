using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// The friends who reached a stage or challenge step, shown as a few head icons and a count on the
/// map; a tap lists them all in FriendIconsPopPage.
/// </summary>
public class FriendIconsWidget : MonoBehaviour
{
	public PlayerIconWidget[] icons;
	public Label countLabel;

	private FriendIconWidgetType _type;
	private Dictionary<int, FriendInfo> _data;
	private int _selfScore;

	public void SetData(FriendIconWidgetType type, Dictionary<int, FriendInfo> data, int selfScore)
	{
		_type = type;
		_data = data ?? new Dictionary<int, FriendInfo>();
		_selfScore = selfScore;
		int i = 0;
		foreach (FriendInfo fi in _data.Values)
		{
			if (i >= icons.Length)
			{
				break;
			}
			icons[i].gameObject.SetActive(true);
			icons[i].Refresh(fi.InfoData.icon, fi.InfoData.vip);
			i++;
		}
		for (; i < icons.Length; i++)
		{
			icons[i].gameObject.SetActive(false);
		}
		countLabel.Text = _data.Count.ToString();
	}

	public void OnClickIcons()
	{
		PageManager.Instance.PopPage("FriendIconsPopPage", (int)_type, _data, _selfScore);
	}
}
