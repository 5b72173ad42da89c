/*
 * Heals a character's energy: DoCast plays the medic sound for the local player and then branches
 * on PvP mode. Outside PvP, OnEnergyKit raises sp by _damage, capped at totalSp, and attaches a
 * cure effect to the actor; DespawnEffect removes it 2 s later. In PvP, only a medkit use message
 * is sent through the ActionSender.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

public class EnergyKit : HSkillRoutine
{
    public GameObject CureEffect;

    private List<GameObject> _effects = new List<GameObject>();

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
		if(_owner.IsLocalPlayer){
			_owner._sndEffect.PlayUseMedic();
		}
        if(!PvpManager.IsPvPMode){
            ActionController ac = _owner.AcOwner;
            OnEnergyKit(ac);
            // The UI is updated after OnEnergyKit, so it shows the value already capped.
            PVEUIManager.Instance.OnPlayerSpChange(ac.ConfigData.sp);
            Invoke("DespawnEffect", 2);
        }else{
            _owner.AcOwner.ActionSender.SendUseItem(PvpItemType.medkit);
        }
    }

    public void OnEnergyKit(ActionController ac)
    {
        //加sp应该直接加角色的能量，不然不会同步
        ac.ConfigData.sp += _damage;
        // Example: sp 80, totalSp 100 and _damage 30 give 110, which is capped to 100.
        if (ac.ConfigData.sp > ac.ConfigData.totalSp)
        {
            ac.ConfigData.sp = ac.ConfigData.totalSp;
        }

        GameObject cureEffect = Object.Instantiate(CureEffect) as GameObject;
        cureEffect.transform.position = ac.gameObject.transform.position;
        cureEffect.transform.SetParent(ac.gameObject.transform);

        // Effects collect in a list, so one DespawnEffect call removes every effect added since
        // the last clear, including those from a second cast within the 2 s.
        _effects.Add(cureEffect);
    }

    private void DespawnEffect()
    {
        for (int i = 0; i < _effects.Count; i++)
        {
            Destroy(_effects[i]);
        }
        _effects.Clear();
    }
}
