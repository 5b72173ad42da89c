// Stand-in for the game's ad service (its ad SDK is not rebuilt): no ad is shown; the rewarded
// ad of the quit dialog grants its reward through the project's own GAddService.
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Shows adverts: a plain one from the not-enough-money views and a rewarded one that earns
/// diamonds. With no ad service, nothing is shown and the reward is granted at once.
/// </summary>
public class advertManager : MonoBehaviour
{
	public static advertManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance._adManager : null;
		}
	}

	public void Init()
	{
	}

	public void showAdvert()
	{
		Debug.Log("[advertManager] no ad service: advert skipped");
	}

	/// <summary>
	/// The rewarded ad: the watched-ad reward (diamonds and the ad achievement) goes through
	/// GAddService for the current player.
	/// </summary>
	public void showAdvertGetDiamond()
	{
		Dictionary<string, string> request = new Dictionary<string, string>();
		request.Add("playerId", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
		GAddService.Instance.gAdd(request, (JsonData data) =>
		{
			Debug.Log("[advertManager] no ad service: ad reward granted");
		});
	}
}
