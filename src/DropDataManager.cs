using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// The challenge drop tables (ChallengeDropCfg): whether an enemy drops something when it dies,
/// and which of the table's weighted item slots it is; and the effect prefab shown for a dropped
/// pickup.
/// </summary>
public class DropDataManager : MonoBehaviour
{
	Dictionary<int, ChallengeDropCfg> _challengeDrops = new Dictionary<int, ChallengeDropCfg>();
	Dictionary<int, GameObject> _dropPrefabs = new Dictionary<int, GameObject>();

	public static DropDataManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.dropDataManager : null;
		}
	}

	public void Init()
	{
	}

	/// <summary>
	/// Loads the drop tables; GameRoot calls it once the player's data is ready.
	/// </summary>
	public void InitData()
	{
		_challengeDrops.Clear();
		foreach (ChallengeDropCfg cfg in DAO<ChallengeDropCfg>.GetAllInfos(typeof(ChallengeDropCfg).Name))
		{
			_challengeDrops[cfg.id] = cfg;
		}
	}

	/// <summary>
	/// Rolls the drop table: null when nothing drops (no table, or the fProbability roll from 0 to
	/// 1 fails), otherwise one of the first iDropTypeNum slots (all ten when 0) picked by weight.
	/// </summary>
	public DropItemData GetChallengeDropById(int dropId)
	{
		ChallengeDropCfg cfg;
		if (!_challengeDrops.TryGetValue(dropId, out cfg) || Random.value >= cfg.fProbability)
		{
			return null;
		}
		int[,] slots = {
			{ cfg.iItemType1, cfg.iItemID1, cfg.iRevID1, cfg.iItemWeight1 },
			{ cfg.iItemType2, cfg.iItemID2, cfg.iRevID2, cfg.iItemWeight2 },
			{ cfg.iItemType3, cfg.iItemID3, cfg.iRevID3, cfg.iItemWeight3 },
			{ cfg.iItemType4, cfg.iItemID4, cfg.iRevID4, cfg.iItemWeight4 },
			{ cfg.iItemType5, cfg.iItemID5, cfg.iRevID5, cfg.iItemWeight5 },
			{ cfg.iItemType6, cfg.iItemID6, cfg.iRevID6, cfg.iItemWeight6 },
			{ cfg.iItemType7, cfg.iItemID7, cfg.iRevID7, cfg.iItemWeight7 },
			{ cfg.iItemType8, cfg.iItemID8, cfg.iRevID8, cfg.iItemWeight8 },
			{ cfg.iItemType9, cfg.iItemID9, cfg.iRevID9, cfg.iItemWeight9 },
			{ cfg.iItemType10, cfg.iItemID10, cfg.iRevID10, cfg.iItemWeight10 },
		};
		int count = cfg.iDropTypeNum > 0 && cfg.iDropTypeNum < 10 ? cfg.iDropTypeNum : 10;
		int total = 0;
		for (int i = 0; i < count; i++)
		{
			if (slots[i, 1] > 0) total += Mathf.Max(0, slots[i, 3]);
		}
		if (total <= 0)
		{
			return null;
		}
		int roll = Random.Range(0, total);
		for (int i = 0; i < count; i++)
		{
			if (slots[i, 1] <= 0) continue;
			roll -= Mathf.Max(0, slots[i, 3]);
			if (roll < 0)
			{
				DropItemData item = new DropItemData();
				item.itemType = slots[i, 0];
				item.itemId = slots[i, 1];
				item.revId = slots[i, 2];
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// The effect prefab of a dropped pickup (Prefabs/Drop/&lt;id&gt;), loaded once; null when
	/// there is none.
	/// </summary>
	public GameObject GetPrefabByDropPropId(int propId)
	{
		GameObject prefab;
		if (!_dropPrefabs.TryGetValue(propId, out prefab))
		{
			prefab = Resources.Load("Prefabs/Drop/" + propId) as GameObject;
			_dropPrefabs[propId] = prefab;
		}
		return prefab;
	}
}
