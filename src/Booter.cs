using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// The boot script on MainUIRoot in UIScene: its Start hands the UI root to PageManager, which
/// builds GameRoot and opens the first page. Its statics hold the UI-wide flags and decide which
/// features and battle items the player has unlocked, each by a campaign stage won.
/// </summary>
public class Booter : MonoBehaviour
{
	/// <summary>
	/// Set while a tutorial mask covers the UI; the back key and some buttons are ignored then.
	/// </summary>
	public static bool _isUnderMask = false;

	/// <summary>
	/// Set while a tutorial forces the player's next steps.
	/// </summary>
	public static bool _forceTT = false;

	/// <summary>
	/// Feature key of OnLockClick to the stage level that unlocks it when won.
	/// </summary>
	static readonly Dictionary<string, int> _featureStages = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase)
	{
		{ "PlayerUpgrade", 11010 },
		{ "gunUpgrade", 11020 },
		{ "swapWeapon", 11020 },
		{ "store", 11030 },
		{ "itemSell", 11030 },
		{ "gunSell", 11030 },
		{ "MCArmor", 11010 },
		{ "lansUpgrade", 11010 },
		{ "mission", 11050 },
		{ "survival", 11080 },
		{ "pvp", 21030 },
		{ "coop", 31050 },
	};

	/// <summary>
	/// Battle items (goods ids) that the campaign introduces, to the stage level won before the
	/// level whose tutorial uses them: grenade for 1-4, focus fire for 1-6, medkit for 1-7, RPG for
	/// 1-8.
	/// </summary>
	static readonly Dictionary<int, int> _itemStages = new Dictionary<int, int>
	{
		{ 50002, 11030 },
		{ 50005, 11050 },
		{ 50004, 11060 },
		{ 50003, 11070 },
	};

	void Start()
	{
		PageManager.Instance.EnterUIScene(gameObject);
	}

	static bool IsWin(int stageLevelId)
	{
		return StageManager.Instance.IsStageLevelWin(stageLevelId);
	}

	static bool IsFeatureUnlocked(string key)
	{
		return IsWin(_featureStages[key]);
	}

	/// <summary>
	/// The "chapter-stage" label of a stage level id, e.g. 11080 gives "1-8".
	/// </summary>
	static string StageLabel(int stageLevelId)
	{
		return string.Format("{0}-{1}", stageLevelId / 10000, stageLevelId % 1000 / 10);
	}

	public static bool IsPlayerUpgradeUnlocked { get { return IsFeatureUnlocked("PlayerUpgrade"); } }
	public static bool IsGunUpgradeUnlocked { get { return IsFeatureUnlocked("gunUpgrade"); } }
	public static bool IsSwitchWeaponUnlocked { get { return IsFeatureUnlocked("swapWeapon"); } }
	public static bool IsStoreUnlocked { get { return IsFeatureUnlocked("store"); } }
	public static bool IsItemSellUnlocked { get { return IsFeatureUnlocked("itemSell"); } }
	public static bool IsGunSellUnlocked { get { return IsFeatureUnlocked("gunSell"); } }
	public static bool IsMCArmorUnlocked { get { return IsFeatureUnlocked("MCArmor"); } }
	public static bool IsLansUpgradeUnlocked { get { return IsFeatureUnlocked("lansUpgrade"); } }
	public static bool IsMissionUnlocked { get { return IsFeatureUnlocked("mission"); } }
	public static bool IsSurvivalUnlocked { get { return IsFeatureUnlocked("survival"); } }
	public static bool IsPVPUnlocked { get { return IsFeatureUnlocked("pvp"); } }
	public static bool IsCoopUnlocked { get { return IsFeatureUnlocked("coop"); } }

	/// <summary>
	/// Tells the player which stage unlocks the locked feature ("mp013" names the stage).
	/// </summary>
	public static void OnLockClick(string key)
	{
		int stageLevelId;
		if (key == null || !_featureStages.TryGetValue(key, out stageLevelId))
		{
			return;
		}
		HudManager.Instance.PopSimpleAlertView(string.Format(Localization.Instance.GetText("mp013"), StageLabel(stageLevelId)), false);
	}

	/// <summary>
	/// True for the chapter-1 level the player should play next (not won yet, no longer locked):
	/// the level-select and prepare pages point their guide arrow at it.
	/// </summary>
	public static bool IsHighlightLv(int stageLevelId)
	{
		return StageManager.Instance.GetChapterIndexWithStageLeveId(stageLevelId) == 1
			&& !IsWin(stageLevelId)
			&& !StageManager.Instance.IsStageLevelLocked(stageLevelId);
	}

	public static bool IsItemConfigUnlocked(int goodsId)
	{
		int stageLevelId;
		return !_itemStages.TryGetValue(goodsId, out stageLevelId) || IsWin(stageLevelId);
	}

	/// <summary>
	/// The label of the stage that unlocks the item, for "mp013".
	/// </summary>
	public static string GetItemUnlockLv(int goodsId)
	{
		int stageLevelId;
		return _itemStages.TryGetValue(goodsId, out stageLevelId) ? StageLabel(stageLevelId) : string.Empty;
	}

	/// <summary>
	/// An unlocked item shows, and of the locked ones only the next to unlock.
	/// </summary>
	public static bool CanShowItem(int goodsId)
	{
		if (IsItemConfigUnlocked(goodsId))
		{
			return true;
		}
		int next = int.MaxValue;
		foreach (KeyValuePair<int, int> item in _itemStages)
		{
			if (!IsWin(item.Value) && item.Value < next)
			{
				next = item.Value;
			}
		}
		return _itemStages[goodsId] == next;
	}

	/// <summary>
	/// Opens the store page of an Android package.
	/// </summary>
	public static void openPackage(string packageName)
	{
		Application.OpenURL("market://details?id=" + packageName);
	}
}
