using UnityEngine;
using System.Collections.Generic;
using Ixvovik.Protocol;

namespace Ixvovik
{
	/// <summary>
	/// Sends one PVP actor's actions to the match server under its net ID (SelfID). Shots are
	/// gathered and sent in batches from Update; skill hits are gathered until the skill fires.
	/// Nothing is sent outside PVP.
	/// </summary>
	public class ActionSender
	{
		/// <summary>
		/// A batch of shots goes out when it holds this many shots or when this much time has passed.
		/// </summary>
		private const int MaxShotsPerSend = 3;
		private const float ShotSendInterval = 0.1f;

		public int SelfID;

		private List<MatchShotData> _shotCache = new List<MatchShotData>();
		private List<MatchSkillData> _skillCache = new List<MatchSkillData>();
		private float _shotElapsed = 0f;
		private float _shotYaw = 0f;

		public void Update(float deltaTime)
		{
			_shotElapsed += deltaTime;
			if (_shotElapsed >= ShotSendInterval)
			{
				_shotElapsed = 0f;
				FlushShots();
			}
		}

		public void SendSyncPosition(Vector3 pos)
		{
			MatchSyncPosReq req = new MatchSyncPosReq();
			req.common = NewCommon();
			req.pos = Util.Vector3ToNTVector3(pos);
			Send(DataMapping.CMatchSyncPosReq, req);
		}

		public void SendAimRotate(float angleY, bool rotateNow)
		{
			MatchAIRotateReq req = new MatchAIRotateReq();
			req.common = NewCommon();
			req.angleY = angleY;
			req.rotateNow = rotateNow ? 1 : 0;
			Send(DataMapping.CMatchAIRotateReq, req);
		}

		public void SendState(AI_STATE state)
		{
			MatchAIStateReq req = new MatchAIStateReq();
			req.common = NewCommon();
			req.aiState = (int)state;
			Send(DataMapping.CMatchAIStateReq, req);
		}

		public void SendMoveToBunker(int bunkerNetID)
		{
			MatchMoveToReq req = new MatchMoveToReq();
			req.common = NewCommon();
			req.obstacleId = bunkerNetID;
			Send(DataMapping.CMatchMoveToReq, req);
		}

		public void SendSwitchWeapon(int weaponId)
		{
			MatchSwitchWeaponReq req = new MatchSwitchWeaponReq();
			req.common = NewCommon();
			req.weaponId = weaponId;
			Send(DataMapping.CMatchSwitchWeaponReq, req);
		}

		/// <summary>
		/// Queues one shot. hitNetID is -1 for a miss. The shooter's yaw goes out with the batch so
		/// the others turn the model the way it fired.
		/// </summary>
		public void SendShootData(Vector3 direction, int hitNetID, BodyType hitPart, Vector3 hitPos, int finalDamage, float eulerAnglesY)
		{
			if (!PvpManager.IsPvPMode)
			{
				return;
			}
			MatchShotData data = new MatchShotData();
			data.direction = Util.Vector3ToNTVector3(direction);
			data.hitNetID = hitNetID;
			data.hitPart = (int)hitPart;
			data.hitPos = Util.Vector3ToNTVector3(hitPos);
			data.finalDamage = finalDamage;
			_shotCache.Add(data);
			_shotYaw = eulerAnglesY;
			if (_shotCache.Count >= MaxShotsPerSend)
			{
				FlushShots();
			}
		}

		public void AddSkillDataToSendCache(MatchSkillData data)
		{
			_skillCache.Add(data);
		}

		/// <summary>
		/// Sends the hits gathered since the last fire, none when the skill hit nothing.
		/// </summary>
		public void SendSkillFire(int skillId, Vector3 destPos)
		{
			MatchSkillFireReq req = new MatchSkillFireReq();
			req.common = NewCommon();
			req.skillId = skillId;
			req.destPos = Util.Vector3ToNTVector3(destPos);
			req.skillDatas.AddRange(_skillCache);
			_skillCache.Clear();
			Send(DataMapping.CMatchSkillFireReq, req);
		}

		public void SendUseSkill(int skillId, int skillStep, Vector3 destPos, int targetId)
		{
			MatchSkillUseReq req = new MatchSkillUseReq();
			req.common = NewCommon();
			req.skillId = skillId;
			req.skillStep = skillStep;
			req.destPos = Util.Vector3ToNTVector3(destPos);
			req.targetId = targetId;
			Send(DataMapping.CMatchSkillUseReq, req);
		}

		public void SendUseItem(PvpItemType itemType)
		{
			MatchItemsUseReq req = new MatchItemsUseReq();
			req.common = NewCommon();
			req.itemType = (int)itemType;
			Send(DataMapping.CMatchItemsUseReq, req);
		}

		private void FlushShots()
		{
			if (_shotCache.Count == 0)
			{
				return;
			}
			MatchShotReq req = new MatchShotReq();
			req.common = NewCommon();
			req.count = _shotCache.Count;
			req.shotData.AddRange(_shotCache);
			_shotCache.Clear();
			Send(DataMapping.CMatchShotReq, req);
			SendAimRotate(_shotYaw, false);
		}

		private NTCommon NewCommon()
		{
			NTCommon common = new NTCommon();
			common.netId = SelfID;
			return common;
		}

		private void Send(DataMapping dataID, ProtoBuf.IExtensible req)
		{
			if (!PvpManager.IsPvPMode || NetworkManager.Instance == null)
			{
				return;
			}
			NTCommonData commonData = new NTCommonData();
			commonData._dataID = (int)dataID;
			commonData._netID = SelfID;
			commonData._data = req;
			NetworkManager.Instance.SendCurrentConnectDataToPvp(commonData);
		}
	}
}
