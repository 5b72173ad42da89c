/*
 * Shows one friend who can be called in as an assist, with name, power values, level, VIP badge
 * and avatar, and whether calling them is free or costs diamonds. Init takes the friend record
 * from the options and fills every field through Refresh. When the cost countdown ends, it calls
 * Refresh again in forced-free mode. Clicking the cell toggles its selection colour and broadcasts
 * an event so that the other cells can clear their own selection.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
public class AssistFightWidget : WidgetBase
{
	public PlayerIconWidget header;
	public Label name;
	public Label power;
	
	public Label firePower;
	
	public Label lv;
	
	public Image roleHeader;
	public GameObject freeSign;
	public GameObject diamondSign;
	public GameObject timmerGo;
	
	public Label diamondCount;
	
	public TimeCountDown timeCountDown;

    public Image btnImage;

	public Ixvovik.FriendInfo friendInfo;
	
	bool isSelected;
	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
	}
	
	void Start()
	{
		AttachEvent();
	}
	
	void OnDestroy()
	{
		DetachEvent();
	}
	void AttachEvent()
	{

	}
	void DetachEvent()
	{

	}
	
	public override void Init (params object[] options)
	{

		// options[0] is expected to be a FriendInfo, because Refresh reads its fields directly.
		friendInfo = options[0] as Ixvovik.FriendInfo;
	
		Refresh();
	}

	public Sprite highLight;
	public Sprite normal;
	public void OnAssistFriendCellClicked()
	{
		
		// When the cell becomes selected, the cancel event below carries this widget so that the
		// other cells know which one to keep. When it is deselected, the event goes out without a
		// sender.
		isSelected = !isSelected;
		RefreshSelected();
		
		if (isSelected)
		{
			//取消选中其他项
			EventDispatcher.SendEvent(UIEventKeyDef.UI_SAP_Level_Selected_Cancl, this);
			// It also tells the tutorial that a friend was picked.
			EventDispatcher.SendEvent(TutorialMainUI.EventType.SelectFriend_Clicked.ToString());
		}
		else
		{
			//取消选中本项
			EventDispatcher.SendEvent(UIEventKeyDef.UI_SAP_Level_Selected_Cancl);
		}
		
	}
	
	public void Select(bool wantToSelected)
	{
		isSelected = wantToSelected;
		RefreshSelected();
	}
	
	public void RefreshSelected()
	{
		if (isSelected)
		{
			// The selected tint is RGB (255,154,2) and the unselected tint is (225,216,208), both
			// fully opaque.
			btnImage.color = new Color(255/255f, 154/255f, 2/255f, 1);
		}
		else
		{
			btnImage.color = new Color(225/255f, 216/255f, 208/255f, 1);
		}
	}
	
	void Refresh(bool IsForceFree = false)
	{
		name.Text = friendInfo.InfoData.name;
		power.Text = friendInfo.InfoData.ff + string.Empty;
		firePower.Text = friendInfo.InfoData.fp + string.Empty;
		lv.Text = "LV." + friendInfo.InfoData.level;
		// invitCount keeps one less than the server's invite count.
		invitCount = friendInfo.InfoData.invite_count-1;
		if (friendInfo.InfoData.vip > 0)
		{
			_vipBg.gameObject.SetActive(true);
			_lbVip.Text = string.Format(Localization.Instance.GetText("charge008"), friendInfo.InfoData.vip);
		}
		else
		{
			_vipBg.gameObject.SetActive(false);
		}
		roleHeader.overrideSprite =
			ResUtil.GetAvatarSmallById(friendInfo.InfoData.skin);
		
		//未挑战过或本次登陆完全免费
		if (IsForceFree || friendInfo.InfoData.invite_count == 0)
		{
			gemsCount = 0;
			freeSign.gameObject.SetActive(true);
			diamondSign.gameObject.SetActive(false);
			timmerGo.SetActive(false);
		}
		else
		{
			diamondSign.gameObject.SetActive(true);
			freeSign.gameObject.SetActive(false);

			// The cost doubles with each earlier invite. 2 << (n-1) equals 2^n, and times 5 this
			// gives 10, 20 and 40 for n = 1, 2 and 3. For n = 4 it would give 80, which the check
			// below caps at 40.
			int cost = (2 << (friendInfo.InfoData.invite_count - 1)) * 5;
			if (cost > 40)
			{
				cost = 40;
			}
			
			diamondCount.Text = cost + string.Empty;
			
			gemsCount = cost;
			
			timmerGo.SetActive(true);
			// The remaining seconds run until 21600 seconds after invite_time. When they reach
			// zero, the callback redraws with IsForceFree set to true, which switches the cell to
			// the free sign.
			int timingSec = 21600 - (int)TimeUtil.GetLocalTS() + friendInfo.InfoData.invite_time;
			timeCountDown.ResetWithRemainSec(timingSec, TimeDisplayType.h_m_s, () =>
			                                 {
				Refresh(true);
			});
		}
	}
	
	public int invitCount;
	public int gemsCount;

	/// <summary>
	/// This setter has the shape of an event handler: options[0] carries the wanted selection
	/// state, and it always returns null.
	/// </summary>
	object[] SelectFirend(bool hasCallback, params object[] options)
	{
		isSelected = (bool)options[0];
		
		Select(isSelected);
		
		return null;
	}


	public Image _vipBg;
	public Label _lbVip;

}
