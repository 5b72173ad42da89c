/*
 * Popup for buying gold with diamonds. RefreshUI reads today's purchase count from the local bc
 * stat. It looks up the player's VIP row for the daily limit and the GoldBuy row for the next
 * purchase, then fills the labels; missing data closes the page and opens a notice. OnClickOne and
 * OnClickMult check the remaining count and diamond balance. SendBuyGold then posts through
 * HttpManager or GoldBuyService, depending on GameRoot.netStatVersion. Each reply entry spawns a
 * gold animation, plus a crit animation when its multiplier exceeds 1, and then the page
 * refreshes.
 */
using System;
using Ixvovik;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// One entry of the purchase reply, read by LitJson from a JSON array.
/// </summary>
public class BuyGoldSrvData
{
	//num*crit
	public int count;
	public int crit;
}

public class GoldBuyPopPage : PopPageBase
{
	public Label _buyCount;
	public Label _diamond;
	public Label _gold;
	public Label _remark;
	public GameObject _goldAni;
	public GameObject _critAni;
	
	/// <summary>
	/// Purchases already made today, from the bc column.
	/// </summary>
	private int _buyCnt;
	/// <summary>
	/// Daily limit of the current VIP row minus purchases made; Check blocks buying at zero or
	/// below.
	/// </summary>
	private int _remainCnt;
	/// <summary>
	/// Top VIP row; Check compares the player's level against its id to choose between the upgrade
	/// prompt and the limit notice.
	/// </summary>
	private VipLevel _maxVL;
	private GoldBuy _goldBuy;
	private int _curDiamondBatchCount;

	void Start()
	{
		_goldAni.SetActive(false);
		_critAni.SetActive(false);
		RefreshUI();
	}
	
	private void RefreshUI()
	{
		var q = DataStore.Instance.Query("select bc from player_daily_stats");
		
		// Without a daily stats row nothing can be priced, so the page closes and shows the limit
		// notice.
		if(q.Count <= 0)
		{
			PopNoBuyView();
			return;
		}
		
		var item = q[0];
        _buyCnt = (int)item["bc"];

		_maxVL = null;
		_maxVL = DAO<VipLevel>.GetInfoWithSql("select * from VipLevel order by id desc LIMIT 1");
		VipLevel vl = DAO<VipLevel>.GetById(UserRoleManager.Instance.userRoleInfo.srvData.vip);
        // A missing VIP row leads to the upgrade prompt instead of prices.
        if (vl == null)
        {
            PopBuyVipView();
            return;
        }

		_goldBuy = null;
		// The next purchase uses row id purchases+1, so after 3 purchases row 4 applies. No such
		// row means the purchases are used up.
		_goldBuy = DAO<GoldBuy>.GetById(_buyCnt+1);

		if(_goldBuy == null)
		{
			PopNoBuyView();
			return;
		}

		GoldBuy gb = DAO<GoldBuy>.GetInfoWithSql(string.Format("select * from GoldBuy where diamond={0} order by id desc limit 1",_goldBuy.diamond));

		_curDiamondBatchCount = 1;

   		// Example: limit 10 with 3 made gives 7 remaining, shown as 7 of 10.
   		_remainCnt = vl.bc_count-_buyCnt;
		_buyCount.Text = string.Format(Localization.Instance.GetText("warn005"),vl.bc_count-_buyCnt,vl.bc_count);

        _diamond.Text = _goldBuy.diamond.ToString();
		_gold.Text = _goldBuy.gold.ToString();
        _remark.Text = string.Format(Localization.Instance.GetText("warn007"), _goldBuy.diamond.ToString(), _curDiamondBatchCount.ToString());
	}

	public void OnClickFree()
	{
		advertManager.Instance.showAdvert ();
	}
	
	public void OnClickOne()
	{
		if(!Check())
		{
			return;
		}
		
		SendBuyGold(0);
	}
	
	public void OnClickMult()
	{
		if(!Check())
		{
			return;
		}
		SendBuyGold(1);
	}
	
	/// <summary>
	/// Every failing path closes this page before opening its prompt. Out of purchases below the
	/// top VIP level prompts an upgrade, and at the top level shows the limit notice. Too few
	/// diamonds for the current row opens the diamond popup.
	/// </summary>
	private bool Check()
	{
		//如果可购买次数不大于0
		if(_remainCnt <= 0)
		{
			//如果小于最大的vip等级，引导充值vip
			if(UserRoleManager.Instance.userRoleInfo.srvData.vip < _maxVL.id)
			{
				PopBuyVipView();
				return false;
			}
			//如果大于最大的vip等级，告知已经购买了最多次数了
			else
			{
				PopNoBuyView();
				return false;
			}
		}

		if(UserRoleManager.Instance.userRoleInfo.srvData.diamond < _goldBuy.diamond)
		{
			OnClickClose();
			HudManager.Instance.PopDiamondPopView();
			return false;
		}
	
		return true;
	}
	
	public void OnClickClose()
	{
		Close();
	}

	private void PlayGoldAni(int gold,float time)
	{
		// Copies the hidden template, activates it and parents it to this page, keeping the
		// template's local layout. It then plays the named animation with the given time value;
		// the buy sound plays in the animation's completion callback.
		GameObject ga = GameObject.Instantiate(_goldAni) as GameObject;
		ga.SetActive(true);
		
		ga.transform.SetParent(this.gameObject.transform,false);
		
		GoldBuyAniWidget gawi = ga.GetComponent<GoldBuyAniWidget>();

        gawi._lab.Text = Localization.Instance.GetText("pub004") + " " +
			                 gold.ToString();
		
		UIAniAgent uiAgent = ga.GetComponent<UIAniAgent>();

		uiAgent.PlayWithTime("GoldBuyAni",time, ()=>{
			UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Buy_Gold, 1.0f, false);});
	}

	private void PlayCritAni(int crit,float time)
	{
		GameObject ga = GameObject.Instantiate(_critAni) as GameObject;
		ga.SetActive(true);
		
		ga.transform.SetParent(this.gameObject.transform,false);

		GoldBuyAniWidget gawi = ga.GetComponent<GoldBuyAniWidget>();
        gawi._lab.Text = Localization.Instance.GetText("pub005") + " " +
			                 crit.ToString();
		
		UIAniAgent uiAgent = ga.GetComponent<UIAniAgent>();
		uiAgent.PlayWithTime("GoldCritAni",time, null);
	}
	
	private void PopBuyVipView()
	{
		// Closes this page first, so the prompt replaces it.
		OnClickClose();

		SimplePopPage.Options options = new SimplePopPage.Options();
		options.style = SimplePopPage.Style.TwoBtn;
		options.title = Localization.Instance.GetText("warn001");
		options.content = Localization.Instance.GetText("warn009");
		options.tipLBtn = Localization.Instance.GetText("button001");
		options.tipRBtn = Localization.Instance.GetText("button003");
		options.actionRBtn = ()=>{
			// The right button leads to ChargePage.
			PageManager.Instance.GoPage("ChargePage");
		};
		
		HudManager.Instance.PopSimplePopView(options);
	}
	
	private void PopNoBuyView()
	{
		OnClickClose();

		SimplePopPage.Options options = new SimplePopPage.Options();
		options.style = SimplePopPage.Style.OneBtn;
		options.title = Localization.Instance.GetText("warn001");
		options.content = Localization.Instance.GetText("warn010");
		options.tipMBtn = Localization.Instance.GetText("button002");
        
		HudManager.Instance.PopSimplePopView(options);
	}
	
	private void SendBuyGold(int type)
	{
		// t is 0 for a single purchase and 1 for the multi purchase; pid is the player id.
		var pb = new System.Collections.Generic.Dictionary<string, string>();

        pb.Add("t", type.ToString());
		pb.Add("pid",UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());

		if(GameRoot.netStatVersion == 1)
		{
	        HttpManager.Instance.SendPopError(UIURLDefs.GoldBuy, "post", pb,
	        (jsonData)=>
		    {
				// Reports a count of 1 for a single purchase, or otherwise the remaining count at
				// request time, with the unit diamond cost.
				TalkingDataUtils.gold_buy(type==0?1:_remainCnt,_goldBuy.diamond);

	            BuyGoldSrvData[] arage = JsonMapper.ToObject<BuyGoldSrvData[]>(jsonData.ToJson());

				for(int i = 0;i < arage.Length;i++)
				{
					BuyGoldSrvData bgsd = arage[i];

					// Entry i gets time value i. A crit above 1 shows multiplied gold, for example
					// count 500 with crit 2 shows 1000, and the crit label gets i + 0.5.
					if(bgsd.crit > 1)
					{
						PlayGoldAni(bgsd.count*bgsd.crit,i*1.0f);
						PlayCritAni(bgsd.crit,i*1.0f+0.5f);
					}
					else
					{
						PlayGoldAni(bgsd.count,i*1.0f);
					}
				}

				// Other listeners are notified before RefreshUI re-reads today's count and the
				// next price.
				EventDispatcher.SendEvent("BuyGoldSuccess");

	            RefreshUI();
	        },
	            null, null);
		}
		else
		{
			// Same reply handling as the HTTP branch, sent through GoldBuyService instead.
			GoldBuyService.Instance.GoldBuy(pb,
			(jsonData)=>
			{
				TalkingDataUtils.gold_buy(type==0?1:_remainCnt,_goldBuy.diamond);
				
				BuyGoldSrvData[] arage = JsonMapper.ToObject<BuyGoldSrvData[]>(jsonData.ToJson());

				for(int i = 0;i < arage.Length;i++)
				{
					BuyGoldSrvData bgsd = arage[i];
					
					if(bgsd.crit > 1)
					{
						PlayGoldAni(bgsd.count*bgsd.crit,i*1.0f);
						PlayCritAni(bgsd.crit,i*1.0f+0.5f);
					}
					else
					{
						PlayGoldAni(bgsd.count,i*1.0f);
					}
				}
				
				EventDispatcher.SendEvent("BuyGoldSuccess");

				RefreshUI();
			},
				null, null);	
		}
    }
}
