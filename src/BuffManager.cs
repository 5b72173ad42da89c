/*
 * Applies global buffs to one pawn. Init stores the owner and walks PVEGameManager's global buff
 * list once, applying each buff whose target type matches the owner's AI group. Lansquenet buffs
 * reach the Lansquenet group, Player buffs reach the local player, and Teamate buffs reach either
 * one. Any other target type, or a pawn in another group, gets nothing.
 */
using UnityEngine;
using Ixvovik;
using System.Collections.Generic;

/// <summary>
/// BUFF Manager,管理buff的下发等功能
/// </summary>
public class BuffManager : MonoBehaviour
{
    Pawn _owner;

    public void Init(Pawn owner)
    {
        _owner = owner;
        InitGlobalBuffs();
    }

    private void InitGlobalBuffs()
    {
        // The list is read once, at Init; buffs added to it later are not applied to this pawn by
        // this class.
        List<Buff> datas = PVEGameManager.Instance.globalBuffDatas;
        for (int i = 0; i < datas.Count; i++)
        {
            if (IsAddBuff(datas[i]))
            {
                datas[i].Apply(_owner);
            }
        }
    }

    private bool IsAddBuff(Buff buff)
    {
        bool ret = false;
        switch (buff.GetTargetType())
        {
            case BuffTargetType.Lansquenet:
                if (_owner.AIAgent._groupId == GROUP_ID.Lansquenet)
                {
                    ret = true;
                }
                break;
            case BuffTargetType.Player:
                if (_owner.AIAgent._groupId == GROUP_ID.LocalPlayer)
                {
                    ret = true;
                }
                break;
            case BuffTargetType.Teamate:
                if (_owner.AIAgent._groupId == GROUP_ID.Lansquenet || _owner.AIAgent._groupId == GROUP_ID.LocalPlayer)
                {
                    ret = true;
                }
                break;
        }
        return ret;
    }
}
