/*
 * Shows the player role's stats on two tabs. The base tab has battle power, level with exp
 * progress, rank and PVP dan; the detail tab has hp, defense, crit, reload and prop-CD rates, move
 * speed and gear power. Both tabs are filled from UserRoleManager's userRoleInfo in Start and
 * again on each UI_MRP_Refresh event, which is registered in Awake and removed in OnDestroy. The
 * tab buttons swap their sprites between normal and highlighted and show only the matching panel;
 * Start opens the base tab.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class RoleInfoWidget : MonoBehaviour {

	[SerializeField]
	private Sprite _baseInfoBtnNormal;
	[SerializeField]
	private Sprite _baseInfoBtnLight;

	[SerializeField]
	private Sprite _detailInfoBtnNormal;
	[SerializeField]
	private Sprite _detailInfoBtnLight;

	[SerializeField]
	private Button _baseInfoBtn;
	[SerializeField]
	private Button _detailInfoBtn;

	[SerializeField]
	[Header("----- For Base Info -----")]
	private GameObject _baseInfo;
	[SerializeField]
	private Label _battlePowerLabel;
	[SerializeField]
	private Label _lvLabel;
	[SerializeField]
	private Label _lvExpLabel;
	[SerializeField]
	private ProgressBar _lvProgress;
	[SerializeField]
	private Label _rankLabel;
	[SerializeField]
	private Label _rankExpLabel;
	[SerializeField]
	private Label _danLabel;
	[SerializeField]
	private Label _danExpLabel;
	public Image _rankIconImg;

	[SerializeField]
	[Header("----- For Detail Info -----")]
	private GameObject _detailInfo;
	[SerializeField]
	private Label _introLabel;
	[SerializeField]
	private Label _hpLabel;
	[SerializeField]
	private Label _defenseLabel;
	[SerializeField]
	private Label _critLabel;
	[SerializeField]
	private Label _reloadSpeedLabel;
	[SerializeField]
	private Label _porpCDLabel;
	[SerializeField]
	private Label _moveSpeedLabel;
	[SerializeField]
	private Label _gearPowerLabel;
	
	private void Awake()
	{
		// Registering in Awake rather than OnEnable keeps refreshes coming while the object is
		// inactive, until it is destroyed.
		EventDispatcher.RegEvent(UIEventKeyDef.UI_MRP_Refresh, OnRefresh);
	}
	
	private void OnDestroy()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_MRP_Refresh, OnRefresh);
	}
	
	private object[] OnRefresh(bool hasCallback, object[] options)
	{
		UpdateBaseInfo();
		UpdateDetailInfo();
		return null;
	}

	void Start () {

		UpdateBaseInfo();
		UpdateDetailInfo();
		// The base tab is selected after both tabs are filled, so the hidden detail tab is already
		// current when the player switches to it.
		BaseInfoBtnClicked();
	}

	public void BaseInfoBtnClicked()
	{
		_baseInfoBtn.image.overrideSprite = _baseInfoBtnLight;
		_detailInfoBtn.image.overrideSprite = _detailInfoBtnNormal;

		_baseInfo.SetActive(true);
		_detailInfo.SetActive(false);
	}

	public void DetailInfoBtnClicked()
	{
		_detailInfoBtn.image.overrideSprite = _detailInfoBtnLight;
		_baseInfoBtn.image.overrideSprite = _baseInfoBtnNormal;

		_detailInfo.SetActive(true);
		_baseInfo.SetActive(false);
	}

	private void UpdateBaseInfo()
	{
		UserRoleInfo roleInfo = UserRoleManager.Instance.userRoleInfo;

		// Battle power is truncated to an int and wrapped in red rich-text tags after the
		// localized label.
		_battlePowerLabel.Text = Localization.Instance.GetText("info001") + "  <color=red>" + (int)roleInfo.roleAttr.battlePower + "</color>";

		_lvLabel.Text = Localization.Instance.GetText("info004") + " " + roleInfo.srvData.lv;

		// Progress is measured against the exp needed for the next level. For example, at level 5
		// with 300 exp and 1000 needed, the label reads "300 / 1000" and the bar is 0.3. The float
		// casts keep the ratio from being integer division, which would give 0.
		int needExp = UserRoleInfo.GetNeedExpByLv(roleInfo.srvData.lv + 1);
		_lvExpLabel.Text = roleInfo.srvData.exp + " / " + needExp;
		_lvProgress.SetProgress((float)roleInfo.srvData.exp/(float)needExp);

		// The rank name comes from rankData, while the icon is looked up by pvpRank.
		_rankLabel.Text = roleInfo.srvData.rankData.RankName;
		_rankIconImg.overrideSprite = Ixvovik.ResUtil.GetGradeIcon(roleInfo.srvData.rankData.pvpRank);

		_danLabel.Text = roleInfo.srvData.rankData.PvpRankName;
		_rankExpLabel.Text = roleInfo.srvData.rankData.DescRankLv();
		_danExpLabel.Text = roleInfo.srvData.rankData.DescPvpRankLv();
	}

	private void UpdateDetailInfo()
	{
		UserRoleInfo roleInfo = UserRoleManager.Instance.userRoleInfo;
		// Appending "" turns the numeric stat into a string.
		_hpLabel.Text = roleInfo.roleAttr.maxHp + "";
		_defenseLabel.Text = roleInfo.roleAttr.defense + "";

		// Crit, reload speed and prop cooldown all share the same percent formatter.
		_critLabel.Text = ConvertUtil.ConvertPercentStringMultiply100(roleInfo.roleAttr.critRate);
		_reloadSpeedLabel.Text = ConvertUtil.ConvertPercentStringMultiply100(roleInfo.roleAttr.reloadSpeedFactor);
		_porpCDLabel.Text = ConvertUtil.ConvertPercentStringMultiply100(roleInfo.roleAttr.propCdFactor);

		// Move speed is first derived from the speed factor by roleInfo, then formatted with the
		// flag set to false.
		_moveSpeedLabel.Text = ConvertUtil.ConvertFloatString(roleInfo.GetMoveSpeedWithSpeedFactor(roleInfo.roleAttr.moveSpeedFactor), false);
		_gearPowerLabel.Text = roleInfo.roleAttr.propStrength +"";
	}
}
