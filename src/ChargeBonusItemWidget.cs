/*
 * Fills one bonus recharge entry in the shop. SetValue writes the diamond amount and price and
 * hides both bonus rows. It then turns on the row for group 20 or 21 with a fixed bonus figure. If
 * the player's module status holds a future timestamp for that group, it also shows the whole days
 * left. A tap sends the stored id to RechargeManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
using Ixvovik;

public class ChargeBonusItemWidget : MonoBehaviour
{
	public Image imageBonus1;	
	public Image imageBonus2;	

	public Label labelChargeValue;	
	public Label labelBonus1;		
	public Label labelBonus2;		
	public Label labelTip;	
	public Label labelPrice;
	public Label labelPlus;
	public Label labelBonus1t;		
	public Label labelBonus2t;
	public Label labelGem;
	public Sprite spBg;
	public Button button;

	private int      _id;
	protected IStoreController controller;

	public void SetValue(int id,int diamond,string money,int group,PlayerModuleStatus pms)
	{
		// Every optional element is hidden first, so a group other than 20 or 21 shows only the
		// amount and price.
		_id = id;

		labelPlus.Text = "+";
		labelChargeValue.Text = string.Format("{0}",diamond);
		labelGem.Text = Localization.Instance.GetText("shop047");
		labelPrice.Text = money;
		labelTip.Text = string.Empty;

		labelBonus2.gameObject.SetActive (false);
		labelBonus1.gameObject.SetActive (false);
		imageBonus1.gameObject.SetActive (false);
		imageBonus2.gameObject.SetActive (false);

		labelBonus2t.gameObject.SetActive (false);
		labelBonus1t.gameObject.SetActive (false);

		if(group == 20)
		{
			// Only group 20 swaps the button background to spBg.
			button.image.sprite = spBg;
			labelBonus1.gameObject.SetActive (true);
			labelBonus1t.gameObject.SetActive (true);
			imageBonus1.gameObject.SetActive (true);
			labelBonus1t.Text = Localization.Instance.GetText("shop048");
			labelBonus1.Text = string.Format("70,000");

			if(pms != null && TimeUtil.GetLocalTS() < pms.int2)
			{
				// Whole days left, rounded down: seconds remaining / 86400. Example: 200000
				// seconds gives 2.31, floored to 2. Less than one day floors to 0, and then no tip
				// appears.
				int day = (int)Math.Floor((pms.int2-TimeUtil.GetLocalTS())/(24*60*60*1.0));

				if(day > 0)
				{
					labelTip.Text = string.Format(Localization.Instance.GetText("shop050"),day);
				}
			}
		}
		else if(group == 21)
		{
			labelBonus2.gameObject.SetActive (true);
			labelBonus2t.gameObject.SetActive (true);
			imageBonus2.gameObject.SetActive (true);
			labelBonus2t.Text = Localization.Instance.GetText("shop049");
			labelBonus2.Text = string.Format("3,000");

			// Same countdown as group 20, but read from int3 instead of int2.
			if(pms != null && TimeUtil.GetLocalTS() < pms.int3)
			{
				int day = (int)Math.Floor((pms.int3-TimeUtil.GetLocalTS())/(24*60*60*1.0));

				if(day > 0)
				{
					labelTip.Text = string.Format(Localization.Instance.GetText("shop050"),day);
				}
			}
		}
	}

	public void OnClick()    
	{
		RechargeManager.Instance.BuyAction(_id);
	}
}
