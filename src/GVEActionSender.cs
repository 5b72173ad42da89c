using System.IO;
using Ixvovik;
using Ixvovik.Protocol;

/// <summary>
/// Sends the co-op session's own messages: loading progress, scores, revivals, team over and, on
/// the room host, the bots' spawns and deaths, the stage report and the end of the session. The
/// per-action messages go out as MatchBroadcastReq bodies; what a handler acts on only when it
/// arrives is broadcast to the sender too.
/// </summary>
public class GVEActionSender
{
	private MemoryStream stream = new MemoryStream();

	public static void Broadcast(int dtype, byte[] body, bool includeSelf)
	{
		MatchBroadcastReq req = new MatchBroadcastReq();
		req.common = NewCommon();
		req.includeSelf = includeSelf;
		req.dtype = dtype;
		req.body = body;
		Send(DataMapping.CMatchBroadcastReq, req);
	}

	public void SendLoadingProgress(float progress)
	{
		GVELoadProgress info = new GVELoadProgress();
		info.id = GVEPlayerManager.Instance.LocalId;
		info.progress = progress;
		Broadcast(BroadcastDataType.GVE_Loading_progress, info, true);
	}

	public void SendSomeOneQuitReq()
	{
		MatchSomeoneQuitReq req = new MatchSomeoneQuitReq();
		req.common = NewCommon();
		Send(DataMapping.CMatchSomeoneQuitReq, req);
	}

	/// <summary>
	/// The host reports the level's result with every member's score; the server answers with the
	/// loots (MatchGveReportNtf).
	/// </summary>
	public void SendStageScore(bool isWin)
	{
		MatchGveReportReq req = new MatchGveReportReq();
		req.common = NewCommon();
		req.sessId = GVEManager.Instance.SessionId;
		req.stageId = GVEManager.Instance.CurStageId;
		req.levelId = GVEManager.Instance.CurLevelId;
		req.win = isWin;
		req.scores.AddRange(ToScores(GVEPlayerManager.Instance.Members));
		Send(DataMapping.CMatchGveReportReq, req);
	}

	public void SendGVECompleteReq()
	{
		MatchGveCompleteReq req = new MatchGveCompleteReq();
		req.common = NewCommon();
		req.sessId = GVEManager.Instance.SessionId;
		Send(DataMapping.CMatchGveCompleteReq, req);
	}

	public void SendRevivalByUseCoin(int saverId, int targetId, int coins)
	{
		GVERevivalUseCoin info = new GVERevivalUseCoin();
		info.saverId = saverId;
		info.tunitId = targetId;
		info.coins = coins;
		Broadcast(BroadcastDataType.GVE_Revival_UseCoin, info, true);
	}

	/// <summary>
	/// The host's score table; the other members take it as it is.
	/// </summary>
	public void SendPlayerScore(GVEPlayer[] members)
	{
		GVEPlayerScore info = new GVEPlayerScore();
		info.fromHost = true;
		info.scores.AddRange(ToScores(members));
		Broadcast(BroadcastDataType.GVE_Player_Score, info, false);
	}

	/// <summary>
	/// A revival paid with coins is paid by the member that sends it.
	/// </summary>
	public void SendPlayerRespawn(int unitId, bool byCoin, int coins)
	{
		GVEPlayerReSpawn info = new GVEPlayerReSpawn();
		info.unitId = unitId;
		info.byCoin = byCoin;
		info.coin = coins;
		info.saverId = GVEPlayerManager.Instance.LocalId;
		Broadcast(BroadcastDataType.GVE_Player_ReSpawn, info, true);
	}

	public void SendTeamOver()
	{
		GVEPlayerTeamOver info = new GVEPlayerTeamOver();
		info.time = GVEPlayerManager.TeamOverDuration;
		Broadcast(BroadcastDataType.GVE_Player_TeamOver, info, true);
	}

	public void SendSpawn(int unitId, int waveIndex, int unitIndex)
	{
		GVEUnitSpawn info = new GVEUnitSpawn();
		info.unitId = unitId;
		info.level = GVEManager.Instance.CurLevelId;
		info.waveIndex = waveIndex;
		info.unitIndex = unitIndex;
		Broadcast(BroadcastDataType.GVE_Unit_Spawn, info, true);
	}

	/// <summary>
	/// The host has removed the unit already, so only the others are told.
	/// </summary>
	public void SendDead(int unitId)
	{
		GVEUnitDead info = new GVEUnitDead();
		info.unitId = unitId;
		Broadcast(BroadcastDataType.GVE_Unit_Dead, info, false);
	}

	public void SendUnitAllDead()
	{
		GVEUnitAllDead info = new GVEUnitAllDead();
		info.stageLevelId = GVEManager.Instance.CurLevelId;
		Broadcast(BroadcastDataType.GVE_Unit_AllDead, info, true);
	}

	private void Broadcast(BroadcastDataType dtype, ProtoBuf.IExtensible info, bool includeSelf)
	{
		stream.SetLength(0);
		stream.Position = 0;
		ProtoBuf.Serializer.Serialize(stream, info);
		Broadcast((int)dtype, stream.ToArray(), includeSelf);
	}

	private static UnitScore[] ToScores(GVEPlayer[] members)
	{
		System.Collections.Generic.List<UnitScore> scores = new System.Collections.Generic.List<UnitScore>();
		for (int i = 0; i < members.Length; i++)
		{
			if (members[i] == null) continue;
			UnitScore score = new UnitScore();
			score.unitId = members[i].Id;
			score.score = members[i].Score;
			scores.Add(score);
		}
		return scores.ToArray();
	}

	/// <summary>
	/// common names the sending member.
	/// </summary>
	private static NTCommon NewCommon()
	{
		NTCommon common = new NTCommon();
		common.netId = GVEPlayerManager.Instance.LocalId;
		return common;
	}

	private static void Send(DataMapping dataID, ProtoBuf.IExtensible req)
	{
		if (NetworkManager.Instance == null)
		{
			return;
		}
		NTCommonData ntd = new NTCommonData();
		ntd._dataID = (int)dataID;
		ntd._netID = (int)ManagerNetID.gveManager;
		ntd._data = req;
		NetworkManager.Instance.SendCurrentConnectionDataToGVE(ntd);
	}
}
