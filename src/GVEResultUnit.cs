/*
 * One player's row on the GVE result screen. Init stores the player, MVP flag, the whole player
 * list and the result page transform, then Refresh fills the row: own-row background for the local
 * player, weapon icon and tier color, name, avatar, score and a loot preview. The preview shows at
 * most four items from the first stage award entry only, and OnClickMore opens the full award
 * popup for all players.
 */
using Ixvovik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GVEResultUnit : MonoBehaviour
{
	public Text nick;
	public PlayerIconWidget iconWidget;

	public Image normalBg;
	public Image selfBg;

	public Image weaponIcon;
	public Image weaponColor;
	public Image mvp;
	public Text score;
	public RectTransform lootsContent;

	private GVEPlayer player;
	private bool isMvp;
	private List<GVEPlayer> players;
	private Transform parent;

	public void Init (GVEPlayer _player, bool _isMvp, List<GVEPlayer> ps, Transform tfParent)
	{
		player = _player;
		isMvp = _isMvp;
        players = ps;
		parent = tfParent;
		Refresh ();
	}

	public void Refresh ()
	{
		normalBg.gameObject.SetActive (!player.IsLocal);
		selfBg.gameObject.SetActive (player.IsLocal);
		// The star-upgrade record of the primary weapon supplies star_color, which maps to the
		// line color.
		WeaponStarUpgrade weaponStar = DAO<WeaponStarUpgrade>.GetById (player.MemInfo.primaryStar);
		weaponColor.color = ResUtil.GetLineColorByPropColor (weaponStar.star_color);

		nick.text = player.MemInfo.name;
		iconWidget.Refresh (player.MemInfo.icon, player.MemInfo.vipLv);

		mvp.gameObject.SetActive (isMvp);

		score.text = player.Score + string.Empty;
        weaponIcon.overrideSprite = StorageManager.Instance.GetPropIconByPropId(player.MemInfo.primaryWeaponId);

		AddAwards ();
	}

	private void AddAwards()
	{
		if (player.levelAwards.Count == 0) {
			return;
		}
		// Only the first stage entry is previewed; e.g. six items there show the first four.
		StageLevelAward sla = player.levelAwards [0];
		int totalItems = sla.awards.Count > 4 ? 4 : sla.awards.Count;
		for (int i = 0; i < totalItems; ++i) {
            UnityEngine.Object o = Resources.Load("Prefabs/UI/Widgets/loot");
			GameObject go = GameObject.Instantiate (o) as GameObject;
			go.GetComponent<RectTransform> ().SetParent (lootsContent, false);
			go.GetComponent<ItemIconController> ().Init (sla.awards [i].itemId, sla.awards [i].itemCount);
		}
	}

	public void OnClickMore ()
	{
		GameObject go = GameObject.Instantiate (Resources.Load ("Prefabs/UI/Widgets/GVEResultAwardPopPage")) as GameObject;
		// Attached to the result page's parent so the popup sits beside the page rather than
		// inside this row.
		go.GetComponent<RectTransform> ().SetParent (parent.parent, false);
		GVEResultAwardPopPage gveRAwardPP = go.GetComponent<GVEResultAwardPopPage> ();
		gveRAwardPP.Init (players);
	}
}
