using UnityEngine;

/// <summary>
/// One Facebook friend on the invite page: name and a tick that a tap toggles.
/// </summary>
public class FacebookInviteCell : MonoBehaviour
{
	public Label nameLabel;
	public GameObject selectSign;

	private FBFriendInfo _info;
	private FacebookInvitePage _page;
	private bool _isSelected;

	public string FBName
	{
		get { return _info.name; }
	}

	public string FBID
	{
		get { return _info.id; }
	}

	public bool IsSelected
	{
		get { return _isSelected; }
		set
		{
			_isSelected = value;
			selectSign.SetActive(value);
		}
	}

	public void Init(FBFriendInfo info, FacebookInvitePage page)
	{
		_info = info;
		_page = page;
		nameLabel.Text = info.name;
		IsSelected = false;
	}

	public void Select(bool select)
	{
		IsSelected = select;
	}

	public void OnClick()
	{
		IsSelected = !IsSelected;
		_page.RefreshSendBtn();
	}
}
