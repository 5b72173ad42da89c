using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// The local player's squad: creates a squad mate for each ActorData the player brings, and
/// passes the player's orders to them (enter the scene, take a position, focus fire, switch to
/// the weapon skill, leave).
/// </summary>
public class LansquenetManager : MonoBehaviour
{
	public enum LansBorn
	{
		RebornInBattle,
		directGoIntoScene,
	}

	public List<LansquenetAgent> lansquenetList = new List<LansquenetAgent>();

	private AIPlayer _player;

	/// <summary>
	/// While set, the squad mates' weapon skills skip their cool-down.
	/// </summary>
	public bool SwitchSkillWeaponTriggerAtOnce { get; set; }

	public void Init(ActorData[] lansDatas, AIPlayer player)
	{
		_player = player;
		DestroyAllLansquenets();
		if (lansDatas == null)
		{
			return;
		}
		for (int i = 0; i < lansDatas.Length; i++)
		{
			if (lansDatas[i] != null)
			{
				CreateLansquenet(lansDatas[i]);
			}
		}
	}

	public List<LansquenetAgent> GetLansquenets()
	{
		return lansquenetList;
	}

	/// <summary>
	/// Builds the squad mate of data beside the player, kept hidden until it is ordered into the scene.
	/// </summary>
	private LansquenetAgent CreateLansquenet(ActorData data)
	{
		Object res = Resources.Load(string.Format("Characters/Prefabs/Lansquenet/Lansquenet_{0}", data.id));
		if (res == null)
		{
			Log.E("no prefab for lansquenet {0}", data.id);
			return null;
		}
		GameObject go = Instantiate(res, _player.cachedTr.position, _player.cachedTr.rotation) as GameObject;
		ActionController ac = go.GetComponent<ActionController>();
		LansquenetAgent agent = go.GetComponent<LansquenetAgent>();
		ac.InitWithData(data);
		agent.manager = this;
		agent.lansIdInGame = data.lanIdInGame;
		agent.isFriend = data.friendId != -1 ? 1 : 0;
		agent._botAIConfig = DAO<BotAIConfig>.GetById(agent.aiParamKey) ?? new BotAIConfig();
		agent.InitBot();
		ActorManager.Instance.RegisterActor(ac, GROUP_ID.Lansquenet);
		go.SetActive(false);
		lansquenetList.Add(agent);
		return agent;
	}

	private bool Selected(LansquenetAgent agent, int lansId)
	{
		return agent != null && (lansId < 0 || agent.lansIdInGame == lansId);
	}

	/// <summary>
	/// Brings the squad mates (or only lansId) in beside the player and starts their AI.
	/// </summary>
	public void OrderLansquenetEnterScene(LansBorn born, int lansId = -1)
	{
		for (int i = 0; i < lansquenetList.Count; i++)
		{
			LansquenetAgent agent = lansquenetList[i];
			if (!Selected(agent, lansId) || agent.AcOwner.IsSpawned)
			{
				continue;
			}
			Vector3 offset = _player.cachedTr.right * (1.5f * (i + 1));
			agent.AcOwner.cachedTr.position = _player.cachedTr.position - offset;
			agent.gameObject.SetActive(true);
			agent.AcOwner.Spawn();
		}
	}

	/// <summary>
	/// Sends each squad mate (or only lansId) to the free squad position nearest the player.
	/// </summary>
	public void OrderLansquenetGetPosition(LansBorn born, int lansId = -1)
	{
		LansquenetPoint[] points = FindObjectsOfType<LansquenetPoint>();
		for (int i = 0; i < lansquenetList.Count; i++)
		{
			LansquenetAgent agent = lansquenetList[i];
			if (!Selected(agent, lansId) || !agent.AcOwner.IsAlived)
			{
				continue;
			}
			LansquenetPoint best = null;
			float bestDist = float.MaxValue;
			for (int j = 0; j < points.Length; j++)
			{
				if (points[j].Used || points[j].WillBeUsed)
				{
					continue;
				}
				float dist = (points[j].GetPosition() - _player.cachedTr.position).sqrMagnitude;
				if (dist < bestDist)
				{
					bestDist = dist;
					best = points[j];
				}
			}
			agent.TransferToAttackPos(best);
		}
	}

	/// <summary>
	/// At the end of a stage the squad stops shooting and waits.
	/// </summary>
	public void OrderLansquenetLeaveScene()
	{
		for (int i = 0; i < lansquenetList.Count; i++)
		{
			LansquenetAgent agent = lansquenetList[i];
			if (agent != null && agent.AcOwner.IsAlived)
			{
				agent.StopFire();
				agent.DisableAIBtree();
			}
		}
	}

	/// <summary>
	/// Every squad mate attacks target for duration seconds.
	/// </summary>
	public void OrderLansquenetFocusAttack(Pawn target, float duration)
	{
		if (target == null || !target.IsAlived)
		{
			return;
		}
		for (int i = 0; i < lansquenetList.Count; i++)
		{
			LansquenetAgent agent = lansquenetList[i];
			if (agent != null && agent.AcOwner.IsAlived)
			{
				agent.isInFocusAttackState = true;
				agent.SetTarget(target);
				agent.IssuseAttackTarget(target);
			}
		}
		CancelInvoke("EndFocusAttack");
		Invoke("EndFocusAttack", duration);
	}

	private void EndFocusAttack()
	{
		for (int i = 0; i < lansquenetList.Count; i++)
		{
			if (lansquenetList[i] != null)
			{
				lansquenetList[i].isInFocusAttackState = false;
			}
		}
	}

	/// <summary>
	/// The squad joins the player's fire on the target the player aims at.
	/// </summary>
	public void startTriggerLansFire()
	{
		Pawn target = _player != null ? _player.Target : null;
		if (target == null || !target.IsAlived)
		{
			return;
		}
		for (int i = 0; i < lansquenetList.Count; i++)
		{
			LansquenetAgent agent = lansquenetList[i];
			if (agent != null && agent.AcOwner.IsAlived)
			{
				agent.IssuseAttackTarget(target);
			}
		}
	}

	public void startTriggerLansSwitchWeapon()
	{
		for (int i = 0; i < lansquenetList.Count; i++)
		{
			LansquenetAgent agent = lansquenetList[i];
			if (agent != null && agent.AcOwner.IsAlived)
			{
				agent.OrderSwitchSkillWeapon();
			}
		}
	}

	/// <summary>
	/// Switches the squad to the weapon skill now, cool-downs skipped for a moment.
	/// </summary>
	public void startTriggerLansSwitchWeaponAtOnce()
	{
		SwitchSkillWeaponTriggerAtOnce = true;
		startTriggerLansSwitchWeapon();
		CancelInvoke("EndSwitchAtOnce");
		Invoke("EndSwitchAtOnce", 1f);
	}

	private void EndSwitchAtOnce()
	{
		SwitchSkillWeaponTriggerAtOnce = false;
	}

	/// <summary>
	/// Replaces the fallen squad mate lansId by a new one built from its data in lansDatas.
	/// </summary>
	public void rebornLans(ActorData[] lansDatas, int lansId)
	{
		for (int i = lansquenetList.Count - 1; i >= 0; i--)
		{
			if (lansquenetList[i] == null || lansquenetList[i].lansIdInGame == lansId)
			{
				lansquenetList.RemoveAt(i);
			}
		}
		for (int i = 0; i < lansDatas.Length; i++)
		{
			if (lansDatas[i] != null && lansDatas[i].lanIdInGame == lansId)
			{
				CreateLansquenet(lansDatas[i]);
			}
		}
	}

	public void DisableAllLansquenet()
	{
		for (int i = 0; i < lansquenetList.Count; i++)
		{
			if (lansquenetList[i] != null)
			{
				lansquenetList[i].DisableAI();
				lansquenetList[i].gameObject.SetActive(false);
			}
		}
	}

	public void DestroyAllLansquenets()
	{
		for (int i = 0; i < lansquenetList.Count; i++)
		{
			if (lansquenetList[i] != null)
			{
				Destroy(lansquenetList[i].gameObject);
			}
		}
		lansquenetList.Clear();
	}
}
