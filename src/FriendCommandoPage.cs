using System.Collections.Generic;
using Ixvovik;

/// <summary>
/// A friend's team: the friend's profile, weapons and mercenaries, fetched from the game server
/// (PlayerDetail) for the friend id the page opens with.
/// </summary>
public class FriendCommandoPage : PageBase
{
	public DetailInfoWidget _infoWidget;
	public DetailWeaponWidget _weaponWidget;
	public DetailAideWidget _aideWidget;

	/// <summary>
	/// options: the TeamMemberType shown first, then the friend's player id.
	/// </summary>
	public override void Init(params object[] options)
	{
		base.Init(options);
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("id", options[1].ToString());
		HttpManager.Instance.SendPopError(UIURLDefs.PlayerDetail, "get", parameters, (jd) =>
		{
			if (jd == null)
			{
				return;
			}
			DetailInfoData data = DetailInfoData.CreateDataWithJsonData(jd);
			_infoWidget.Init(data);
			_weaponWidget.Init(0, data);
			_aideWidget.Init(0, data);
		}, null, null);
	}

	public void BackBtnClicked()
	{
		PageManager.Instance.Back();
	}
}
