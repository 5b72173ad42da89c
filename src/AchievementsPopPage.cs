/*
 * Popup shown after an achievement is claimed, with its icon, title and rewards. Init takes the
 * Achivement as its first option, adds one reward widget for each item slot with a positive id,
 * and plays a sound. OK closes it and, for two specific item2 ids, opens a follow-up store popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class AchivementAwardData
{
	public int id;
	public int count;
    public int rev;
}

public class AchievementsPopPage : PopPageBase
{
	public Image _imgIcon;
	public Label _lbName;
	public RectTransform _rtItems;
	public GameObject _objItem;

	private Achivement _data;

	public override void Init (params object[] options)
	{
		base.Init (options);
		// options[0] must be an Achivement; a null value makes RefreshUI return without showing
		// anything.
		_data = (Achivement)options [0];
		RefreshUI ();
        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Task_Receive, 1, false);
	}

    public void OnClickOk()
	{
		Close ();
		// Only these two item2 ids lead to a further popup after closing; any other reward just
		// closes.
		if (_data.item2_id == 40004) {
            PageManager.Instance.PopPage (typeof(StoreGetAidePopPage).Name, _data.item2_id);
		}
		if (_data.item2_id == 101001) {
            PageManager.Instance.PopPage( typeof(StoreGetWeaponPopPage).Name, _data.item2_id, _data.item2_rev_id);
		}
	}

	private void RefreshUI ()
	{
		if (_data == null) {
			return;
		}

		_imgIcon.overrideSprite = ResUtil.GetAchievementIcon (_data.icon);
		_lbName.Key = _data.title;
		if (_data.item1_id > 0) {
            Add(_data.item1_id, _data.item1_rev_id, _data.item1_num);
		}
		if (_data.item2_id > 0) {
            Add (_data.item2_id, _data.item2_rev_id, _data.item2_num);
		}
		if (_data.item3_id > 0) {
            Add (_data.item3_id, _data.item3_rev_id, _data.item3_num);
		}
	}

	private void Add (int id, int revId, int num)
	{
		// Each call clones the _objItem template under _rtItems, and the template needs a
		// VipRewardsItemWidget. Passing false to SetParent keeps the clone's local layout values
		// instead of its world position.
		GameObject gobj = Instantiate (_objItem);
		RectTransform _rtItem = gobj.GetComponent<RectTransform> ();
		_rtItem.SetParent (_rtItems, false);

		VipRewardsItemWidget item = gobj.GetComponent<VipRewardsItemWidget> ();
		item.Init (id, revId, num);
	}
}
