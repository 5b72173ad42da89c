using UnityEngine;

/// <summary>
/// A mercenary's level panel on its upgrade page: level, stars, power and the experience bar,
/// with the experience the chosen materials would add.
/// </summary>
public class LansquenetRoleInfoWidget : MonoBehaviour
{
	public Label lvLabel;
	public Label expLabel;
	public Label addExpLabel;
	public Label powerLabel;
	public StarLvWidget starWidget;
	public Ixvovik.ProgressBar lvProgress;

	private int _id;
	private LansquenetRoleInfo _info;

	/// <summary>
	/// Set before Refresh after a level-up, so the bar runs up to its new value.
	/// </summary>
	public bool IsUpgrade { get; set; }

	/// <summary>
	/// Whether the mercenary levels up, stars up or is full.
	/// </summary>
	public StarState LvupType
	{
		get { return _info.GetStarState(); }
	}

	public void Init(int lansquenetId)
	{
		_id = lansquenetId;
		IsUpgrade = false;
		Refresh();
	}

	public void AddExpChanged(int exp)
	{
		addExpLabel.Text = "+" + exp;
	}

	public void Refresh()
	{
		_info = StorageManager.Instance.GetLansquenetData(_id);
		lvLabel.Text = _info.srvData.lv.ToString();
		expLabel.Text = string.Format("{0}/{1}", _info.Exp, _info.TotalExp);
		addExpLabel.Text = string.Empty;
		powerLabel.Text = _info.GetBattlePower().ToString();
		starWidget.SetShowLv(_info.srvData.star);
		lvProgress.IsNeedAnimation = IsUpgrade;
		if (IsUpgrade)
		{
			lvProgress.ProgressSpeed = 0.5f;
			IsUpgrade = false;
		}
		lvProgress.SetProgress(_info.GetLvProgress());
	}
}
