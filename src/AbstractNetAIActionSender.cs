/*
 * SendAbility turns one bot ability into a protobuf message and hands it to SendBroadcast, which
 * passes dtype, bytes and an includeSelf flag to GVEActionSender.Broadcast. The switch on
 * param.type picks the message class and its BroadcastDataType code together, so each message
 * always travels with its own code. Every send reuses the one stream field as a scratch buffer,
 * emptied first.
 */
using System.IO;
using UnityEngine;
using Ixvovik.Protocol;

/// <summary>
/// Co-op sender over the match server's broadcast: each action is serialized into the shared
/// stream and broadcast to the session. On the room host it also broadcasts the abilities its
/// bots take, except those that came from the server.
/// </summary>
public abstract class AbstractNetAIActionSender : AbstractActionSender
{
	protected MemoryStream stream = new MemoryStream();

	protected void SendBroadcast(int dtype, byte[] body, bool includeSelf)
	{
		GVEActionSender.Broadcast(dtype, body, includeSelf);
	}

	public override void SendAbility(AbilityParam param)
	{
		// Three early exits come before any work: params marked serverNotify, no GVEManager
		// instance, and a client that is not room host.
		if (param.serverNotify || GVEManager.Instance == null || !GVEManager.Instance.IsRoomHost)
		{
			return;
		}
		ActionController owner = GetComponent<ActionController>();
		if (owner == null)
		{
			return;
		}
		int unitId = owner.ConfigData.unitId;
		int dtype;
		ProtoBuf.IExtensible info;
		switch (param.type)
		{
			case NetAIAgent.AbilityType.Idle:
				{
					GVEUnitIdle msg = new GVEUnitIdle();
					msg.unitId = unitId;
					info = msg;
					dtype = (int)BroadcastDataType.GVE_Unit_Idle;
				}
				break;
			case NetAIAgent.AbilityType.MovePos:
				{
					MovePosParam p = param as MovePosParam;
					GVEUnitMovePos msg = new GVEUnitMovePos();
					msg.unitId = unitId;
					msg.timeLimit = p.timeLimit;
					msg.speed = p.moveSpeed;
					msg.destPos = Util.Vector3ToNTVector3(p.destPos);
					info = msg;
					dtype = (int)BroadcastDataType.GVE_Unit_MovePos;
				}
				break;
			case NetAIAgent.AbilityType.MovePath:
				{
					MovePathParam p = param as MovePathParam;
					GVEUnitMovePath msg = new GVEUnitMovePath();
					msg.unitId = unitId;
					// A path move is always sent with timeLimit -1, while MovePos forwards the
					// param's own limit.
					msg.timeLimit = -1;
					msg.speed = p.moveSpeed;
					for (int i = 0; i < p.path.Length; i++)
					{
						msg.path.Add(Util.Vector3ToNTVector3(p.path[i]));
					}
					msg.from = p.fromIndex;
					msg.isLoop = p.isLoop;
					info = msg;
					dtype = (int)BroadcastDataType.GVE_Unit_MovePath;
				}
				break;
			case NetAIAgent.AbilityType.RotateToTarget:
				{
					RotateToTargetParam p = param as RotateToTargetParam;
					// A rotation without a target is dropped before a message is built, so nothing
					// is broadcast.
					if (p.target == null)
					{
						return;
					}
					GVEUnitRotateToTarget msg = new GVEUnitRotateToTarget();
					msg.unitId = unitId;
					msg.targetId = p.target.ConfigData.unitId;
					msg.targetType = GVEActionReceiver.TargetTypeOf(p.target);
					info = msg;
					dtype = (int)BroadcastDataType.GVE_Unit_RotateToTarget;
				}
				break;
			case NetAIAgent.AbilityType.UseSkill:
				{
					UseSkillParam p = param as UseSkillParam;
					GVEUnitUseSkill msg = new GVEUnitUseSkill();
					msg.unitId = unitId;
					msg.skillIndex = p.skillIndex;
					// With no target the skill goes out as targetId -1 and targetType
					// TargetPlayer.
					msg.targetId = p.target == null ? -1 : p.target.ConfigData.unitId;
					msg.targetType = p.target == null ? GVEActionReceiver.TargetPlayer : GVEActionReceiver.TargetTypeOf(p.target);
					info = msg;
					dtype = (int)BroadcastDataType.GVE_Unit_UseSkill;
				}
				break;
			default:
				// Born and attack are decided by each client's own bot.
				return;
		}
		// Length and position are both reset so each message starts at byte 0; without
		// SetLength(0) a short message would keep the tail of a longer earlier one, and ToArray
		// would send it.
		stream.SetLength(0);
		stream.Position = 0;
		ProtoBuf.Serializer.Serialize(stream, info);
		SendBroadcast(dtype, stream.ToArray(), false);
	}
}
