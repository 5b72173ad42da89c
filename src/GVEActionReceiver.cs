using UnityEngine;
using Ixvovik;
using Ixvovik.Protocol;

/// <summary>
/// Plays the co-op actions broadcast for this unit: a remote player's actions go to its
/// AIPlayerSimulate, a bot's abilities are queued on its NetAIAgent as server-sent.
/// </summary>
public class GVEActionReceiver : MonoBehaviour
{
	/// <summary>
	/// targetType of the unit messages: the target's unitId names a player or a bot.
	/// </summary>
	public const int TargetPlayer = 0;
	public const int TargetBot = 1;

	private ActionController _acOwner;

	public void Init(ActionController owner)
	{
		_acOwner = owner;
	}

	public static int TargetTypeOf(Pawn target)
	{
		ActionController bot = GVEBotManager.Instance.GetBotByUnitId(target.ConfigData.unitId);
		return bot != null && bot == target ? TargetBot : TargetPlayer;
	}

	private static ActionController FindTarget(int targetId, int targetType)
	{
		if (targetType == TargetBot)
		{
			return GVEBotManager.Instance.GetBotByUnitId(targetId);
		}
		return GVEPlayerManager.Instance.GetPlayerByIndex(targetId);
	}

	private AIPlayerSimulate Sim
	{
		get { return _acOwner == null ? null : _acOwner._aiAgent as AIPlayerSimulate; }
	}

	private NetAIAgent Bot
	{
		get { return _acOwner == null ? null : _acOwner._aiAgent as NetAIAgent; }
	}

	#region player
	public void OnCrouch(GVEPlayerCrounch msg)
	{
		if (Sim != null) Sim.OnSimCrouch();
	}

	public void OnStand(GVEPlayerStand msg)
	{
		if (Sim != null) Sim.OnSimStand();
	}

	public void OnReload(GVEPlayerReload msg)
	{
		if (Sim != null) Sim.OnSimReloadStart();
	}

	public void OnReloadEnd(GVEPlayerReloadEnd msg)
	{
		if (Sim != null) Sim.OnSimReloadOver();
	}

	public void OnSendShoot(GVEPlayerSendShoot msg)
	{
		if (Sim != null) Sim.OnSimShootMsg(msg);
	}

	/// <summary>
	/// direction 0 is the left cover, 1 the right one.
	/// </summary>
	public void OnSwitchCover(GVEPlayerSwitchCover msg)
	{
		if (Sim == null) return;
		if (msg.direction == 0)
		{
			Sim.OnSimGoLeftBunker();
		}
		else
		{
			Sim.OnSimGoRightBunker();
		}
	}

	/// <summary>
	/// The message names the weapon wanted; a different one means a switch between the two held.
	/// </summary>
	public void OnSwitchWeapon(GVEPlayerSwitchWeapon msg)
	{
		PVEWeaponManager weapons = _acOwner._aiAgent._weaponManager;
		if (weapons.MasterWeapon != null && msg.weaponId != weapons.MasterWeapon.WeaponInfo.id)
		{
			weapons.SwitchWeapon();
		}
	}

	/// <summary>
	/// Aimed at the unit targetId when there is one (a bot, a player, or the caster itself), else
	/// at targetPos.
	/// </summary>
	public void OnUseSkill(GVEPlayerUseSkill msg)
	{
		if (Sim == null) return;
		ActionController target = null;
		if (msg.targetId == _acOwner.ConfigData.unitId)
		{
			target = _acOwner;
		}
		else if (msg.targetId >= 0)
		{
			target = GVEBotManager.Instance.GetBotByUnitId(msg.targetId);
		}
		if (target != null)
		{
			Sim.OnSimUseSkillToTarget(msg.skillId, target.gameObject);
		}
		else
		{
			Sim.OnSimUseSkillToPos(msg.skillId, Util.NTVector3ToVector3(msg.targetPos));
		}
	}

	public void OnSkillFireDmg(GVEPlayerSkillFire msg)
	{
		if (Sim != null) Sim.OnSimSkillFireDmg(msg);
	}

	public void OnPlayerRotate(GVEPlayerRotate msg)
	{
		if (Sim != null) Sim.OnSimRotate(msg.angleY, msg.rotateNow);
	}

	public void OnDead(GVEPlayerDead msg)
	{
		if (_acOwner != null && _acOwner._aiAgent != null) _acOwner._aiAgent.OnDie(false);
	}
	#endregion

	#region bot
	public void OnMovePath(GVEUnitMovePath msg)
	{
		if (Bot == null) return;
		MovePathParam param = new MovePathParam();
		param.type = NetAIAgent.AbilityType.MovePath;
		param.serverNotify = true;
		param.fromIndex = msg.from;
		param.isLoop = msg.isLoop;
		param.moveSpeed = msg.speed;
		param.path = Util.NTVector3ToVector3Array(msg.path.ToArray());
		Bot.PushAbilityParam(param);
	}

	public void OnMovePos(GVEUnitMovePos msg)
	{
		if (Bot == null) return;
		MovePosParam param = new MovePosParam();
		param.type = NetAIAgent.AbilityType.MovePos;
		param.serverNotify = true;
		param.destPos = Util.NTVector3ToVector3(msg.destPos);
		param.timeLimit = msg.timeLimit;
		param.moveSpeed = msg.speed;
		param.speedFactor = 1f;
		Bot.PushAbilityParam(param);
	}

	public void OnRotateToTarget(GVEUnitRotateToTarget msg)
	{
		ActionController target = FindTarget(msg.targetId, msg.targetType);
		if (Bot == null || target == null) return;
		RotateToTargetParam param = new RotateToTargetParam();
		param.type = NetAIAgent.AbilityType.RotateToTarget;
		param.serverNotify = true;
		param.target = target;
		Bot.PushAbilityParam(param);
	}

	/// <summary>
	/// The host has checked the range already, so the skill is cast without checking it again.
	/// </summary>
	public void OnUseSkill(GVEUnitUseSkill msg)
	{
		if (Bot == null) return;
		ActionController target = FindTarget(msg.targetId, msg.targetType);
		UseSkillParam param = new UseSkillParam();
		param.type = NetAIAgent.AbilityType.UseSkill;
		param.serverNotify = true;
		param.skillIndex = msg.skillIndex;
		param.checkRange = false;
		param.target = target;
		if (target != null)
		{
			param.targetPos = target.transform.position;
		}
		Bot.PushAbilityParam(param);
	}

	public void OnIdle(GVEUnitIdle msg)
	{
		if (Bot == null) return;
		IdleParam param = new IdleParam();
		param.type = NetAIAgent.AbilityType.Idle;
		param.serverNotify = true;
		Bot.PushAbilityParam(param);
	}
	#endregion
}
