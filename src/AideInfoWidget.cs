/*
 * Fills the mercenary summary from the stored data of one mercenary id; Init and OnAideIdChanged
 * run the same refresh, so it can be called again whenever the shown id changes.
 */
using UnityEngine;

/// <summary>
/// A mercenary's summary on the commando view: name, type, level, stars, power and experience.
/// </summary>
public class AideInfoWidget : MonoBehaviour
{
	public Label aideName;
	public Label aideType;
	public Label lvLabel;
	public Label powerLabel;
	public StarLvWidget starWidget;
	public Ixvovik.ProgressBar expProgress;

	private int _id;

	public void Init(int lansquenetId)
	{
		OnAideIdChanged(lansquenetId);
	}

	public void OnAideIdChanged(int lansquenetId)
	{
		_id = lansquenetId;
		LansquenetRoleInfo info = StorageManager.Instance.GetLansquenetData(_id);
		// An unknown id still updates _id but leaves every field showing the previous mercenary.
		if (info == null)
		{
			return;
		}
		// Name and type are set through Key, while the numbers below are set as plain Text.
		aideName.Key = info.GetName();
		aideType.Key = info.GetTypeDesc();
		lvLabel.Text = "LV." + info.srvData.lv;
		powerLabel.Text = info.GetBattlePower().ToString();
		starWidget.SetShowLv(info.srvData.star);
		expProgress.SetProgress(info.GetLvProgress());
	}
}
