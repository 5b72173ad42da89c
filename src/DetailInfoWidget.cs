/*
 * Fills the personal-info tab from DetailInfoData. It shows name, level, VIP badge, experience bar
 * and power figures, plus story progress, survival record, PvP rank and the weapon on the 3D
 * preview. Init stores the data, and RefreshUI hands each section its part. When there is no data,
 * every section receives null and blanks its texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;

public class DetailInfoWidget : MonoBehaviour
{
	public Label _name;
	public Label _lv;
	public PlayerIconWidget _playerIcon;
    public Image _vipImg;
	public Label _vipNum;
	public ProgressBar _prog;

	public Label _power;
	public Label _fire;

	public Label _storyProgess;
	public Label _storyStar;

	public Label _survivalRecord;
	public Label _survivalScore;

	public Label _pkProgress;
	public Label _pkGrade;

    public Player3DShow player3DShow;

	private DetailInfoData _detailData;

	public void Init(DetailInfoData data)
	{
		_detailData = data;
		RefreshUI ();
	}

    public void ShowPlayer3d(bool b)
    {
        if (player3DShow != null)
        {
            player3DShow.gameObject.SetActive(b);
        }
    }

	private void RefreshUI()
	{
		if (_detailData != null) {
			RefreshPlayerInfo (_detailData.player);
			RefreshStory (_detailData.stage);
			RefreshChallenge (_detailData.challenge);
			RefreshPvp (_detailData.pvp);
		} else {
			RefreshPlayerInfo (null);
			RefreshStory (null);
			RefreshChallenge (null);
			RefreshPvp (null);
		}
	}

	private void RefreshStory(DetailStageInfoData data)
	{
		if (data != null) {
            // data.last is looked up as a StageLevel id; when no level matches, the progress text
            // is blank but the star count still shows.
            StageLevel level = DAO<StageLevel>.GetById(data.last);
            if(level != null)
            {
                // Combines the level text with chapter and stage, e.g. chapter 3, stage 5 gives
                // "<level text> 3-5".
                _storyProgess.Text = string.Format("{0} {1}-{2}", StageManager.Instance.GetStageLevelText(level.level), level.chapter_id, level.stage_no);
            }
            else
            {
                _storyProgess.Text = string.Empty;
            }
			_storyStar.Text = data.stars.ToString ();
		} else {
			_storyProgess.Text = string.Empty;
			_storyStar.Text = string.Empty;
		}
	}

	private void RefreshChallenge(DetailChallengeInfoData data)
	{
		if (data != null) {
			_survivalRecord.Text = data.index.ToString ();
			_survivalScore.Text = data.score.ToString ();
		} else {
			_survivalRecord.Text = string.Empty;
			_survivalScore.Text = string.Empty;
		}
	}

	private void RefreshPvp(DetailPvpInfoData data)
	{
		// The labels are blanked first and then set only when PvP data exists.
		_pkProgress.Text = string.Empty;
		_pkGrade.Text = string.Empty;

		if (data != null) {
			// rank_lv1 is looked up in ArmyRankLevel and rank_lv2 in PvpRankLevel; each name is
			// localized before display.
			ArmyRankLevel lv1 = DAO<ArmyRankLevel>.GetById (data.rank_lv1);
			_pkProgress.Text = Localization.Instance.GetText (lv1.name);
			PvpRankLevel lv2 = DAO<PvpRankLevel>.GetById (data.rank_lv2);
			_pkGrade.Text = Localization.Instance.GetText (lv2.name);
		}
	}

    private void RefreshPlayerInfo(DetailPlayerInfoData data)
	{
		if (data != null) {
			_prog.gameObject.SetActive (true);

            // The VIP badge shows only when vip is above 0, with the number placed into the
            // charge008 text.
            if (data.vip > 0)
            {
                _vipImg.gameObject.SetActive(true);
                _vipNum.Text = string.Format(Localization.Instance.GetText("charge008"), data.vip);
            }
            else
            {
                _vipImg.gameObject.SetActive(false);
            }
            _playerIcon.Refresh(data.icon, -1);

            // These lines read _detailData.player rather than data; when called from RefreshUI
            // both are the same object.
            _name.Text = _detailData.player.name;
            _lv.Text = Localization.Instance.GetText("info004") + " " + _detailData.player.level;
            // The bar fraction comes from UserRoleInfo.GetLvProgress, using the player's level and
            // experience.
            _prog.SetProgress(UserRoleInfo.GetLvProgress(_detailData.player.level, _detailData.player.exp));
            _power.Text = string.Format("<b>{0}</b>  <color=#FFFFFFFF>{1}</color>    <b><color=#FFD34EFF>{2}</color></b>  <color=#FFFFFFFF>{3}</color>", 
                Localization.Instance.GetText("info001"), _detailData.player.ff.ToString(), 
                Localization.Instance.GetText("info017"), _detailData.player.fp.ToString());

            // The preview weapon comes from the primary slot, so _detailData.primary must be
            // non-null here.
            WeaponInfo weaponInfo = DAO<WeaponInfo>.GetById(_detailData.primary.weapon_id);
            if (weaponInfo != null)
            {
                // The path is built from prefab_name, e.g. prefab_name "rifle01" gives
                // PVE/GunsPreview/weapon_rifle01.
                player3DShow.RefreshWeapon(string.Format("PVE/GunsPreview/weapon_{0}", weaponInfo.prefab_name, weaponInfo.type), 1);
            }
            else
            {
                // An unknown weapon id passes null to the preview.
                player3DShow.RefreshWeapon(null, 1);
            }
		}
		else
		{			
			// Without player data the texts are blanked and both the VIP badge and the progress
			// bar are hidden.
			_name.Text = string.Empty;
			_lv.Text = string.Empty;
            _vipImg.gameObject.SetActive (false);
			_prog.gameObject.SetActive (false);
			_power.Text = string.Empty;
			_fire.Text = string.Empty;
		}
	}
}
