/*
 * Builds the diamond shop lists. Awake loads the Recharge rows that have a google_play product id.
 * RefreshList clears both containers and creates one item per row: groups below 20 go under
 * _scroll, the rest under _scrollBonus. Prices come from the store dictionary keyed by product id
 * when it has entries, or from the row's own price with a dollar sign otherwise. Bits of module
 * status 8 choose each item's x2 flag. Lists are rebuilt on Start and when status 8 changes; the
 * diamond-changed event only refreshes the next-VIP text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
using Ixvovik;

public class DiamondBuyWidget : MonoBehaviour
{
    public RectTransform _scroll;
	public RectTransform _scrollBonus;
	public GameObject _itemCache;
	public GameObject _bonusItemCache;
	
	public Label _lbItem;
	public Label _lbTitle;
    public Label _lbRemark;
	
	private List<Recharge> _rechargeList;
	private List<VipLevel> _vipLevels;
	private int _maxVipId;
	
	public void Init(List<VipLevel> levels)
	{
		_vipLevels = levels;
		// The last row's id is the top level; RefreshUI hides its labels from that level on.
		_maxVipId = _vipLevels[_vipLevels.Count-1].id;
	}
	
	void Awake()
	{
        // Skips rows with an empty google_play; order by id fixes the display order.
        _rechargeList = DAO<Recharge>.GetInfosWithSqlPrepare("select * from Recharge where google_play not like '' order by id");

        EventDispatcher.RegEvent(DataEventDef.Data_DiamondChanged, OnDataChanged);

		EventDispatcher.RegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
    }

    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(DataEventDef.Data_DiamondChanged, OnDataChanged);
		
		EventDispatcher.UnRegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
    }

    private object[] OnDataChanged(bool hasCallback, object[] options)
    {
        RefreshUI();

        return null;
    }

	private object[] OnStateDataChanged(bool hasCallback, object[] options)
	{
        // The first option is the module status id; only id 8 rebuilds the lists.
        int state = (int)options[0];

		// 重新刷新界面
		if(state == 8)
		{
			ChangeUI();

			RefreshList(RechargeManager.Instance.RechargeItemDict);
		}
		return null;
	}
	
	void Start ()
	{
		ChangeUI();

		RefreshList(RechargeManager.Instance.RechargeItemDict);
	}

	void ChangeUI()
	{
        _lbTitle.gameObject.SetActive(false);
        _lbItem.gameObject.SetActive(false);
	}
	
	private void RefreshList(Dictionary<string,RechargeItemData> dict)
	{		
		RefreshUI();

		if(dict != null && dict.Count > 2)
		{
			_lbRemark.Text = Localization.Instance.GetText("charge003");
		}
		else
		{
			_lbRemark.Text = Localization.Instance.GetText("charge003");
		}
		
		DestoryAllChild(_scroll);
		DestoryAllChild(_scrollBonus);

		// One entry per bit of pms.int1, lowest bit first. Example: int1 = 5 (binary 101) gives
		// pv[0]=1, pv[1]=0, pv[2]=1, all others 0. With no status record every entry is 0.
		int[] pv = new int[32];

		PlayerModuleStatus pms = UserRoleManager.Instance.GetPlayerModuleStatus(8);

		if(pms != null)
		{
			int v = pms.int1;
			for(int i=0;i<pv.Length;i++)
			{
				pv[i] = v&0x1;
				v >>= 1;
			}
		}
		else
		{
			for(int i=0;i<pv.Length;i++)
			{
				pv[i] = 0;
			}
		}

		for(int i = 0; i < _rechargeList.Count; i++)
		{
			Recharge rc = _rechargeList[i];

			if(rc.group == 20 || rc.group == 21)
			{
				// Rows of group 20 or 21 force their own flag on, at index 19 or 20.
				pv[rc.group-1] = 1;
			}
		}

		for(int i = 0; i < _rechargeList.Count; i++)
		{
			Recharge rc = _rechargeList[i];

			// Group n reads entry n-1, so every row's group must lie between 1 and 32 for this
			// lookup to stay inside pv.
			AddItem(rc,dict,pv[rc.group-1] == 1?true:false,pms);
		}
	}
	
	private void RefreshUI()
	{
        //钻石
        int usedVipDiamond = UserRoleManager.Instance.userRoleInfo.srvData.diamond_acc;

		
		//晶石
		int usedDiamond = UserRoleManager.Instance.userRoleInfo.srvData.vip;

		// At or past the top VIP id there is no next level to show.
		if(usedDiamond >= _maxVipId)
		{
			_lbTitle.gameObject.SetActive(false);
			_lbItem.gameObject.SetActive(false);
			return;
		}

		_lbTitle.gameObject.SetActive(true);
		
		VipLevel vip;
		
		vip = _vipLevels[usedDiamond];
		int needRemain = vip.diamond;
		// Diamonds still needed are the threshold of the row at the current level minus
		// accumulated diamonds. Example: 1000 - 450 gives 550, shown with that row's id.
		_lbTitle.Text = string.Format(Localization.Instance.GetText("charge004"),needRemain-usedVipDiamond,vip.id);
		
		_lbItem.gameObject.SetActive(true);
		
		// Pads level+1 to two digits: level 2 gives "vipgift003".
		_lbItem.Key = string.Format("vipgift0{0:00}",usedDiamond+1);
	}
	
	private void AddItem(Recharge rc,Dictionary<string,RechargeItemData> dict,bool bX2, PlayerModuleStatus pms)
	{
		// Groups below 20 use the regular item template; all others use the bonus template.
		if(rc.group < 20)
		{
			GameObject obj = GameObject.Instantiate(_itemCache) as GameObject;
			
			RectTransform rect = obj.GetComponent<RectTransform>();
			rect.SetParent(_scroll, false);
			
			ChargeItemWidget item = obj.GetComponent<ChargeItemWidget>();
			if(dict != null && dict.Count > 0)
			{
				// Looks up the store price by product id, which must be present in a non-empty
				// dictionary.
				item.SetValue(rc.id, rc.diamond, dict[rc.google_play].price, bX2, rc);
			}
			else
			{
				item.SetValue(rc.id, rc.diamond, string.Format("$ {0}",rc.price), bX2, rc);
			}
		}
		else
		{
			GameObject obj = GameObject.Instantiate(_bonusItemCache) as GameObject;
			
			RectTransform rect = obj.GetComponent<RectTransform>();
			rect.SetParent(_scrollBonus, false);
			
			ChargeBonusItemWidget item = obj.GetComponent<ChargeBonusItemWidget>();
			if(dict != null && dict.Count > 0)
			{
				item.SetValue(rc.id, rc.diamond, dict[rc.google_play].price,rc.group,pms);
			}
			else
			{
				item.SetValue(rc.id, rc.diamond, string.Format("$ {0}",rc.price),rc.group,pms);
			}
		}
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so DetachChildren is what empties the
	/// container at once before new items are parented.
	/// </summary>
	private void DestoryAllChild(Transform tf)
	{
		for(int i = 0; i < tf.childCount; i++)
		{
			UnityEngine.Object.Destroy(tf.GetChild(i).gameObject);
		}
		tf.DetachChildren();
	}
	
	private void GetInfoListWithAppleServer()
	{
		RefreshList(null);
	}
}
