/*
 * Shows the rewards for one accumulated sign-in entry. Refresh stores the entry, sets the claim
 * button state from a flag, then rebuilds one widget per award. Awards are read by reflection from
 * numbered item fields of the record, fetched by id, which also fills the day-count label.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using System;
using UnityEngine.UI;

public class SignAwardDetail : MonoBehaviour
{
	public GameObject giftContent;
	public GameObject awardWidgetPrefab;
	private List<AwardData> _awardList;
	private List<AwardWidget> _awardWidgets = new List<AwardWidget> ();
	private SignAccAward _awardItem;


	public Button _giftButton;
	public Text _signTime;
	public Image btnBlack;


	public void CloseBtnClicked ()
	{
		// Destroys the panel, unlike OnClose, which only hides it.
		DestroyObject (gameObject);
	}


	private void RefreshData ()
	{
		_awardList = GetAwardsByGiftPackId (_awardItem.id);
		// Old widgets are destroyed first so repeated refreshes don't stack duplicates.
		for (int i = 0; i < _awardWidgets.Count; i++) {
			DestroyObject (_awardWidgets [i].gameObject);
		}
		_awardWidgets.Clear ();

		for (int i = 0; i < _awardList.Count; i++) {
			GameObject obj = Instantiate (awardWidgetPrefab);
			obj.transform.SetParent (giftContent.transform, false);
			AwardWidget w = obj.GetComponent<AwardWidget> ();
			w.Init (_awardList [i]);
			_awardWidgets.Add (w);
		}
	}


	public List<AwardData> GetAwardsByGiftPackId (int id)
	{
		List<AwardData> data = new List<AwardData> ();
		SignAccAward signData = DAO<SignAccAward>.GetById (id);
		// A missing record yields an empty list and leaves the label unchanged.
		if (signData == null) {
			return data;
		}
		
		_signTime.text = string.Format (Localization.Instance.GetText ("sign007"), signData.days);

		// Reads item1 to item10, stopping at the first missing field or zero id; for example,
		// item1_id=5 and item2_id=0 gives one award.
		for (int i = 1; i <= 10; i++) {
			var fieldInfo = signData.GetType ().GetField ("item" + i + "_id");
			if (fieldInfo == null) {
				break;
			}
			int awardId = Convert.ToInt32 (fieldInfo.GetValue (signData));
			if (awardId == 0) {
				break;
			}
			AwardData aw = new AwardData ();
			aw.id = awardId;
			aw.count = Convert.ToInt32 (signData.GetType ().GetField ("item" + i + "_num").GetValue (signData));
			aw.rev = Convert.ToInt32 (signData.GetType ().GetField ("item" + i + "_rev_id").GetValue (signData));
			data.Add (aw);
		}

		return data;
	}


	public void Refresh (SignAccAward saa, int flag)
	{
		_awardItem = saa;

		// Any flag other than 1 shows the overlay and disables claiming.
		if (flag == 1) { //完成
			btnBlack.gameObject.SetActive (false);
			_giftButton.interactable = true;
		} else { //未完成
			btnBlack.gameObject.SetActive (true);
			_giftButton.interactable = false;
		}

		RefreshData ();
	}


	public void OnClose ()
	{
		gameObject.SetActive (false);
	}
}
