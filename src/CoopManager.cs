using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// The co-op (GVE) stages from the GveStage and GveStageLevel tables, cached on first use, and
/// whether the player may enter one.
/// </summary>
public class CoopManager : MonoBehaviour
{
	Dictionary<int, CoopStageInfo> _stages = new Dictionary<int, CoopStageInfo>();

	public static CoopManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.coopManager : null;
		}
	}

	public void Init()
	{
		_stages.Clear();
	}

	/// <summary>
	/// Forgets the cached stages when the player logs out.
	/// </summary>
	public void Clear()
	{
		_stages.Clear();
	}

	/// <summary>
	/// The stage with its levels, or null when the table has no such stage.
	/// </summary>
	public CoopStageInfo GetStageInfo(int stageId)
	{
		CoopStageInfo info;
		if (_stages.TryGetValue(stageId, out info))
		{
			return info;
		}
		GveStage cfg = DAO<GveStage>.GetById(stageId);
		if (cfg == null)
		{
			return null;
		}
		List<GveStageLevel> levels = DAO<GveStageLevel>.GetInfosWithSqlPrepare("select * from GveStageLevel where stage_id=? order by no", stageId);
		info = new CoopStageInfo();
		info.StageID = stageId;
		info.ConfigData = cfg;
		info.StageLevels = levels.ToArray();
		_stages[stageId] = info;
		return info;
	}

	/// <summary>
	/// lvlock below the stage's player level, prelock before its earlier stage is cleared (a
	/// player_gve_stage row), epNotEnough without the energy it costs; otherwise unlock.
	/// </summary>
	public CoopStageLockState StageLockState(int stageId)
	{
		CoopStageInfo info = GetStageInfo(stageId);
		UserRoleSrvData role = UserRoleManager.Instance.userRoleInfo.srvData;
		if (role.lv < info.ConfigData.unlock_lv)
		{
			return CoopStageLockState.lvlock;
		}
		if (info.ConfigData.pre_stage > 0
			&& DataStore.Instance.Query("select * from player_gve_stage where player_id=? and stage_id=?", role.id, info.ConfigData.pre_stage).Count == 0)
		{
			return CoopStageLockState.prelock;
		}
		if (role.ep < info.ConfigData.ep)
		{
			return CoopStageLockState.epNotEnough;
		}
		return CoopStageLockState.unlock;
	}
}
