using System;
using System.Collections.Generic;
using Ixvovik;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offered when the player dies in a challenge: pay diamonds (the RevivalNeeds price of this
/// run's next revival) to come back, or give up and let the challenge end.
/// </summary>
public class RevivalPage : MonoBehaviour
{
	public Text _priceText;
	public Text _leftTimesText;

	private Action _onGiveUp;
	private int _price;

	/// <summary>
	/// giveUp runs when the player declines the revival.
	/// </summary>
	public void Show(Action giveUp)
	{
		_onGiveUp = giveUp;
		RevivalNeeds needs = DAO<RevivalNeeds>.GetInfoWithCondition("RevivalNeeds", new object[] { "times", ChallengeBattleDataManager.Instance.RebornTimes + 1 });
		_price = needs != null ? needs.price : 0;
		_priceText.text = _price.ToString();
		_leftTimesText.text = ChallengeDataManager.Instance.leftRiviveTime.ToString();
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
	}

	public void OnClickRevive()
	{
		if (_price > UserRoleManager.Instance.userRoleInfo.srvData.diamond)
		{
			HudManager.Instance.PopDiamondNotEnoughForRevive(null);
			return;
		}
		Dictionary<string, string> param = new Dictionary<string, string>();
		param["pid"] = UserRoleManager.Instance.userRoleInfo.srvData.id.ToString();
		param["num"] = (ChallengeBattleDataManager.Instance.RebornTimes + 1).ToString();
		ChallengeReviveService.Instance.chanllengeRivive(param, (JsonData data) => Revive());
	}

	public void OnClickGiveUp()
	{
		gameObject.SetActive(false);
		if (_onGiveUp != null)
		{
			_onGiveUp();
		}
	}

	private void Revive()
	{
		gameObject.SetActive(false);
		ChallengeBattleDataManager.Instance.OnReborn();
		TaskManager.Instance.OnRevival();
		ActorManager.Instance.LocalPlayer.ReBorn();
		// The death close-up's camera is given back to the player.
		EventDispatcher.SendEvent("StopCloseUp");
		PVECameraController.Instance.UnLockCamera();
		GameRoot.Instance.ResumeGame();
		PVEUIManager.Instance.ShowBattleControl();
	}
}
