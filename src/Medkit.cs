/*
 * Heals with a medkit. In team PvE it heals every living player, syncs their health to the server
 * and updates the local HUD. In single-player PvE it heals only the owner and updates the player
 * or lansquenet HUD. In PvP it sends a use-item request without healing locally. Each heal
 * attaches a cure effect to the target, and DespawnEffect removes those effects after a delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class Medkit : HSkillRoutine
{
    public GameObject CureEffect;
    /// <summary>
    /// Every target healed and every effect spawned is added to these lists. DespawnEffect destroys
    /// the effects and empties _effects.
    /// </summary>
    List<ActionController> _targets = new List<ActionController>();
    List<GameObject> _effects = new List<GameObject>();

    public override SkillType SType
    {
        get
        {
            return SkillType.Cure;
        }
    }

    protected override void DoCast()
    {
        base.DoCast();

        if (_owner.IsLocalPlayer)
        {
            _owner._sndEffect.PlayUseMedic();
        }

        if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
        {
            List<int> idlist = GVEPlayerManager.Instance.PlayerIds;
            for (int i = 0; i < idlist.Count; i++)
            {
                // Dead players are skipped, so they get no heal, no sync and no effect.
                ActionController ac = GVEPlayerManager.Instance.GetPlayerByIndex(idlist[i]);
                if (ac.IsAlived == false)
                {
                    continue;
                }
                OnMedicKit(ac);
                // The health sync sends the player's hit points after the heal, with _damage as
                // the amount.
                ac.gveActionSender.SendPlayerHealthSync((int)ac._hitPoint.Value, _damage);
            }
            Invoke("DespawnEffect", 2f);
            ActionController _self = GVEPlayerManager.Instance.localPlayer;
            PVEUIManager.Instance.OnPlayerHpChange(_self._hitPoint.Value, _self.ConfigData.hp, _damage);

            //最后去和服务器同步下状态
            if (_owner.IsLocalPlayer)
            {
                // The local caster also reports the skill use to the server, sending its skill
                // index and unit id.
                _owner.AcOwner.gveActionSender.SendPlayerUseSkill(this._skillIndex, _owner.AcOwner.ConfigData.unitId, Vector3.zero);
            }
        }
        else
        {
            if (PvpManager.IsPvPMode == false)
            {
                ActionController ac = _owner.AcOwner;
                if (ac.IsAlived)
                {
                    OnMedicKit(ac);

                    if (ac._aiAgent is AIPlayer)
                    {
                        PVEUIManager.Instance.OnPlayerHpChange(ac._hitPoint.Value, ac.ConfigData.hp, _damage);
                        EventDispatcher.SendEvent(TutorialEventType.Click_Medcal.ToString());
                    }
                    if (ac._aiAgent is LansquenetAgent)
                    {
                        PVEUIManager.Instance.OnTeamMemHpChange(ac.AIAgent.GetInstanceID(), ac.HpPercent);
                    }
                }

                // Effects are removed after 2 s.
                Invoke("DespawnEffect", 2f);
            }
            else
            {
                // In PvP the medkit is only requested here; no HP changes and no effect is
                // spawned.
                _owner.AcOwner.ActionSender.SendUseItem(Ixvovik.PvpItemType.medkit);
            }
        }
    }

    public void OnMedicKit(ActionController ac,bool onlyEffect = false)
    {
        if (!onlyEffect)
        {
            // _damage is applied as a positive HP change, so it is the heal amount. With
            // onlyEffect set, the target gets only the visual effect.
            ac.HPChange(_damage);
        }
        GameObject go = GameObject.Instantiate<GameObject>(CureEffect);
        go.transform.position = ac.gameObject.transform.position;
        // The effect is parented to the target so it follows them until it is destroyed.
        go.transform.SetParent(ac.gameObject.transform);
        _effects.Add(go);
        _targets.Add(ac);
    }


    private void DespawnEffect()
    {
        for (int i = 0; i < _effects.Count; i++)
        {
            GameObject.Destroy(_effects[i]);
        }
        _effects.Clear();
    }
}
