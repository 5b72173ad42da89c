/*
 * One stage row inside the award popup: a localized stage caption and a grid of award icons. Init
 * stores the StageLevelAward and rebuilds the row; with null the caption is left as it was and the
 * grid is cleared and stays empty.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 	我方战果 - 单个道具详情
/// </summary>
public class GveResultAwardItemWidget : MonoBehaviour
{
	public Label _lbStage;
	public RectTransform _rtItem;
	public GameObject _itemPrefab;

	private StageLevelAward _stageLevelAward;

	public void Init(StageLevelAward sla)
	{
		_stageLevelAward = sla;
		RefreshUI ();
	}

	private void RefreshUI()
	{
		if (_stageLevelAward != null) {
			// index is zero-based and shown one-based, e.g. index 0 fills the fight039 template
			// with 1.
			_lbStage.Text = string.Format (Localization.Instance.GetText ("fight039"), _stageLevelAward.index + 1);
		}
			
		RefreshItem ();
	}

	private void RefreshItem()
	{
		DestoryAllChild (_rtItem);
		if (_stageLevelAward == null) {
			return;
		}
		for (int i = 0; i < _stageLevelAward.awards.Count; i++) {
			Add (_stageLevelAward.awards [i]);
		}
	}

	private void Add(Ixvovik.Protocol.MatchGveLootItem data)
	{
		GameObject go = GameObject.Instantiate (_itemPrefab);
		RectTransform rectTransform = go.GetComponent<RectTransform> ();
		rectTransform.SetParent (_rtItem, false);

		AwardWidget_Touchable awardWidget = go.GetComponent<AwardWidget_Touchable> ();
		awardWidget.Init (data.itemId,data.itemCount);
		// Icons here are display-only, so touch is turned off.
		awardWidget.TouchAble = false;

		float gridHeight = UiUtil.GetGridHeight (_rtItem);
		_rtItem.sizeDelta = new Vector2 (_rtItem.sizeDelta.x, gridHeight);
	}

	private void DestoryAllChild(Transform tf)
	{
		for (int i = 0; i < tf.childCount; i++) {
			Destroy (tf.GetChild (i).gameObject);
		}
		// Detaching now keeps the deferred-destroyed icons out of the grid height measured in Add.
		tf.DetachChildren ();
	}
}
