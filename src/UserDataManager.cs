/*
 * Loads and tears down all per-user data and advances ep over time. InitAllUserData runs the
 * managers' init calls in a fixed order and then sets isInit, which gates the per-frame UpdateEp
 * call in Update. ClearUserData drops the flag first and then clears each manager.
 * OnApplicationPause credits ep for time spent in the background, and the instance is reached
 * through GameRoot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ixvovik;

public class UserDataManager : MonoBehaviour
{
	public bool isInit = false;

	/// <summary>
	/// Role data is initialised before InitNewPlayerAutoSelectPropsInPrepare reads level and exp.
	/// GameRoot.OnAllDataPrepared runs only after stage results and global data are in place.
	/// </summary>
	public void InitAllUserData(LitJson.JsonData data)
	{
		//占用内存并且几乎不变的先initialize
		StorageManager.Instance.InitPropsCache ();
		StorageManager.Instance.InitWeaponData();
		StorageManager.Instance.InitDecorationDB();
		StorageManager.Instance.InitSkillData ();

		UserRoleManager.Instance.InitUserRoleData ();
		UserRoleManager.Instance.InitPlayerModuleStatus();
		StorageManager.Instance.InitLansquenetData();
		StorageManager.Instance.InitFragmentData ();
		StorageManager.Instance.InitMaterialData();
		StorageManager.Instance.InitConsumableData();
		StorageManager.Instance.InitAvatarData();

		StageManager.Instance.InitStageResultData ();

		//配合新手引导，默认选一些Props
		InitNewPlayerAutoSelectPropsInPrepare();

		//全局数据
		GlobalMiscData.Instance.Init();
		GameRoot.Instance.OnAllDataPrepared ();

		//活动数据
		ActivityManager.Instance.LoadConfigData();

		//初始化营地放松娱乐界面
		OperationViewManager.Instance.Init();
		isInit = true;
	}

	private void InitNewPlayerAutoSelectPropsInPrepare()
	{
		// Level 1 with zero exp is treated as a new player; only then are three default prop ids
		// saved as the Chlg preparation selection.
		if (UserRoleManager.Instance.userRoleInfo.srvData.lv == 1 && UserRoleManager.Instance.userRoleInfo.srvData.exp == 0)
		{
			LocalDataManager.Instance.SaveBattlePrepareGoodsSelected(PreparePage.BattleType.Chlg, new List<int>(){50002, 50003, 50004});
		}
	}

	public void ClearUserData()
	{
		isInit = false;
		StorageManager.Instance.Clear ();
		StageManager.Instance.Clear ();
		UserRoleManager.Instance.Clear ();
		FriendManager.Instance.Clear ();
		RankManager.Instance.Clear ();
		MailManager.Instance.Clear ();
		ActivityManager.Instance.Clear();
		Ixvovik.HttpManager.Instance.ClearCookie ();
		DataStore.Instance.Reset ();
		OperationViewManager.Instance.Clear ();
		CoopManager.Instance.Clear ();
		NetworkManager.DestroyInstance ();
	}

	public static UserDataManager Instance
	{
		get
		{
			// Returns null when GameRoot does not exist, so callers must check the result.
			if(GameRoot.Instance != null)
				return GameRoot.Instance.userDataManager;
			else
				return null;
		}
	}

	public bool Init()
	{
		return true;
	}

	private int _epChangeTime = 6;
	private DateTime _lastEnterBgTime = DateTime.MinValue;
	/// <summary>
	/// Pause records the time. Resume converts the whole minutes away into ep at one point per
	/// _epChangeTime (6) minutes, so 20 minutes gives 3. Ep is raised only while it is below
	/// GetMaxEp, and the result is capped there.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if (paused) // going to sleeping
		{
			_lastEnterBgTime = DateTime.Now;
			Debug.Log(string.Format("UserDataManager OnApplicationPause {0} time={1}", paused, _lastEnterBgTime));
		}
		else
		{
			Debug.Log(string.Format("UserDataManager OnApplicationPause {0} time={1}", paused, _lastEnterBgTime));
			// A resume with no recorded pause is ignored.
			if (_lastEnterBgTime == DateTime.MinValue)
				return;

			if (UserRoleManager.Instance.userRoleInfo != null)
			{
				TimeSpan dt = DateTime.Now - _lastEnterBgTime;
				int passMins = (int) dt.TotalMinutes;
				int addEp = passMins / _epChangeTime;
				UserRoleInfo roleInfo = UserRoleManager.Instance.userRoleInfo;
				if (roleInfo.srvData.ep < roleInfo.GetMaxEp())
				{
					roleInfo.srvData.ep += addEp;
					if (roleInfo.srvData.ep > roleInfo.GetMaxEp())
						roleInfo.srvData.ep = roleInfo.GetMaxEp();
				}
				EventDispatcher.SendEvent(DataEventDef.Data_EPChanged);
			}

			// Clearing the stamp stops a second resume from crediting the same background time
			// again.
			_lastEnterBgTime = DateTime.MinValue;
		}
	}

	// Update is called once per frame
	void Update () {
		if (isInit && UserRoleManager.Instance.userRoleInfo != null)
		{
			UserRoleManager.Instance.userRoleInfo.UpdateEp();
		}
	}
}
