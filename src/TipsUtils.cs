/*
 * Shows a random loading tip once in Start, picking from rows of type 2 in team PVE games and type
 * 1 otherwise.
 */
using UnityEngine;
using Ixvovik;
using System.Collections.Generic;

public class TipsUtils : MonoBehaviour
{
    public Label _loadingTips;

    void Start(){
        if (GlobalMiscData.Instance.isTeamPVEGame())
        {
            List<LoadTip> listItemList = DAO<LoadTip>.GetInfosWithCondition("LoadTip", "type", 2);
            // The integer Random.Range excludes its upper bound, so the index stays within 0 to
            // Count-1.
            int random = Random.Range(0, listItemList.Count);
            _loadingTips.Key = listItemList[random].desc;
        }
        else
        {
            List<LoadTip> listItemList = DAO<LoadTip>.GetInfosWithCondition("LoadTip", "type", 1);
            int random = Random.Range(0, listItemList.Count);
            _loadingTips.Key = listItemList[random].desc;
        }
    }
}
