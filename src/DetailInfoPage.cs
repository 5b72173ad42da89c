/*
 * Player detail page with four tabs: personal info, mercenaries, weapons and achievements. Init
 * picks the opening tab from options[0] and may receive ready DetailInfoData in options[1].
 * Without that data, once the enter animation ends, the page either fetches it over HTTP or runs
 * OnInit with a null value. OnInit and the award event both pass the data to the achievements
 * widget and update the red-dot marker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;

public class DetailInfoPage : PageBase
{
	public DetailInfoWidget _infoWidget;
	public DetailAideWidget _aideWidget;
	public DetailWeaponWidget _weaponWidget;
	public DetailAchievementsWidget _achievementsWidget;
	public Image _imgRed;
	public TapBarWidget _tapBar;

	private DetailInfoData _detailData;
	/// <summary>
	/// 0 opens personal info, 1 mercenaries and 2 weapons; any other value opens achievements.
	/// </summary>
	private int _subIndex;

	public override void Init (params object[] options)
	{
		_subIndex = (int)options [0];

		// OnInit runs here only when data is supplied; otherwise it waits for OnEnterAnimationEnd.
		if (options.Length > 1) {
			_detailData = (DetailInfoData)options [1];
			OnInit ();
		}

		InitTapbar ();
	}

	protected override void OnEnterAnimationEnd ()
	{		
		base.OnEnterAnimationEnd ();

		// Skipped when Init already received data.
		if (_detailData == null) {
			// With the network available the data is fetched first; otherwise OnInit runs at once.
			if (GameRoot.netStatVersion == 1 && GameRoot.HasNetWork) {
				SendDetilInfo ();
			} else {
				OnInit ();
			}
		}
	}

	protected override void OnEnter ()
	{
		// The award handler is registered on enter and removed on exit; OnDestroy repeats the
		// removal.
		EventDispatcher.RegEvent (UIEventKeyDef.UI_DAW_AchiveAward, OnAchiveAward);
	}

	protected override void OnExit ()
	{		
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_DAW_AchiveAward, OnAchiveAward);
	}

	void OnDestroy()
	{
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_DAW_AchiveAward, OnAchiveAward);
	}

	private object[] OnAchiveAward (bool hasCallback, params object[] options)
	{
		RefreshUI ();
		return null;
	}

	private void OnInit()
	{
		RefreshUI ();
	}

	/// <summary>
	/// 初始化tapBar
	/// </summary>
	private void InitTapbar()
	{
		_tapBar.SetIndex (_subIndex);

		if (_subIndex == 0) {
			OnClickPersonal ();
		} else if (_subIndex == 1) {
			OnClickSoldier ();
		} else if (_subIndex == 2) {
			OnClickFirearm ();
		} else {
			OnClickAchievements ();
		}
	}

	private void RefreshUI()
	{
		// Re-initialises the achievements widget with the current data, which may still be null.
		_achievementsWidget.Init (_detailData);

		RefreshRed ();
	}

	private void RefreshRed()
	{
		// The marker is hidden first and shown only when the current player id is 39 and
		// IsAchievementsFinish returns true.
		_imgRed.gameObject.SetActive (false);

		if (UserRoleManager.Instance.IsPlayerId (39) && UserRoleManager.Instance.userRoleInfo.IsAchievementsFinish ()) {
			_imgRed.gameObject.SetActive (true);
		}
	}

	/**
	 * 个人信息按钮点击操作
	 */
	public void OnClickPersonal(){
		
		// Each tab handler shows one widget and hides the other three; the 3D player preview is
		// visible only on the personal tab.
		_infoWidget.gameObject.SetActive (true);
		_aideWidget.gameObject.SetActive (false);
		_weaponWidget.gameObject.SetActive (false);
		_achievementsWidget.gameObject.SetActive (false);
		_infoWidget.ShowPlayer3d (true);
	}

	/**
     * 佣兵列表按钮点击操作
     */
	public void OnClickSoldier(){
		_infoWidget.ShowPlayer3d (false);
		_infoWidget.gameObject.SetActive (false);
		_aideWidget.gameObject.SetActive (true);
		_weaponWidget.gameObject.SetActive (false);
		_achievementsWidget.gameObject.SetActive (false);
	}

	/**
     * 枪械列表按钮点击操作
     */
	public void OnClickFirearm(){
		_infoWidget.ShowPlayer3d (false);
		_weaponWidget.gameObject.SetActive (true);
		_infoWidget.gameObject.SetActive (false);
		_aideWidget.gameObject.SetActive (false);
		_achievementsWidget.gameObject.SetActive (false);
	}

	/**
     * 勋章按钮点击操作
     */
	public void OnClickAchievements(){
		_infoWidget.ShowPlayer3d (false);
		_achievementsWidget.gameObject.SetActive (true);
		_weaponWidget.gameObject.SetActive (false);
		_infoWidget.gameObject.SetActive (false);
		_aideWidget.gameObject.SetActive (false);
	}

	private void SendDetilInfo()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("id", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString ());
		// The reply is parsed into DetailInfoData, and OnInit runs only when a reply object
		// arrives.
		HttpManager.Instance.SendPopError (UIURLDefs.PlayerDetail, "get", parameters, (jd) => {
			Debug.Log (jd.ToJson ());
			if(jd != null)
			{
				_detailData = DetailInfoData.CreateDataWithJsonData(jd);
				OnInit();
			}
		}, null, null);
	}
}
