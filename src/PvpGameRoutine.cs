/*
 * Places PVP actors on bunkers found by their child path under this object, and numbers those
 * bunkers for networking. Bunker groups are named "Scene_1/Bunkers" followed by a side digit and a
 * position digit, and each group holds children named "Bunker" followed by an index. InitNetID
 * sets the per-side player count from the room mode and then registers the ids.
 */
using System;
using UnityEngine;
using Ixvovik;

public class PvpGameRoutine : MonoBehaviour
{
    private static PvpGameRoutine _instance;

    public int _pvpMaxPlayer1Side = 1;
    public int _pvpMaxBunkerCount1Side = 4;

	// Use this for initialization
    void Awake()
    {
    }

    /// <summary>
    /// 设置位置
    /// </summary>
    public void SetPos(Int32 side, Int32 sidePos, Int32 bunkerIdex, Int32 mode, AIAgent app)
    {
        Debug.Log("show side----" + side + "sidePos---" + sidePos + "-----" + bunkerIdex + "name---" + app.gameObject.name);
        Debug.Log("show side----");
        string bunkersPath = "Scene_1/Bunkers" + side + sidePos +"/Bunker";
        Debug.Log(bunkersPath + bunkerIdex % 4);
        // The index wraps by _pvpMaxBunkerCount1Side. With side 1, position 0, index 5 and a count
        // of 4, this finds "Scene_1/Bunkers10/Bunker1" and teleports the agent to it.
        Bunker bunker = transform.Find(bunkersPath + bunkerIdex % _pvpMaxBunkerCount1Side).GetComponent<Bunker>();
        app.Teleport(bunker);
        
    }

    public Bunker GetRandomBunker(Int32 side, Int32 sidePos)
    {
        // The integer overload of Random.Range excludes its upper bound, so the index is 0 to 3.
        int index = UnityEngine.Random.Range(0, 4);
        string bunkersPath = "Scene_1/Bunkers" + side + sidePos + "/Bunker";
        Bunker bunker = transform.Find(bunkersPath + index).GetComponent<Bunker>();
        return bunker;
    }

    /// <summary>
    /// 初始化角色ID
    /// </summary>
    public void InitNetID()
    {
        int sideBunkersTotal = 0;

        if (PvpManager.roomMode == RoomMode.RoomMode_2v2)
        {
            _pvpMaxPlayer1Side = 2;
        }
        else
        {
            _pvpMaxPlayer1Side = 1;
        }
        
        // Ids start at 401 and continue across groups in the order side, then position, because
        // sideBunkersTotal is never reset. In 1v1 with four bunkers per group, side 0 gets 401–404
        // and side 1 gets 405–408. A missing group is skipped and adds nothing to the offset.
        for (int side = 0; side < 2; side++)
        {
            for (int sidePos = 0; sidePos < _pvpMaxPlayer1Side; sidePos++)
            {
                string bunkersPath = "Scene_1/Bunkers" + side + sidePos;
                Transform bunkersTransform = transform.Find(bunkersPath);
                if (bunkersTransform != null)
                {
                    Bunker[] bunkers = bunkersTransform.GetComponentsInChildren<Bunker>();
                    for (int i = 0; i < bunkers.Length; i++)
                    {
                        bunkers[i].RegisterNetID(400 + i + 1 + sideBunkersTotal);
                    }
                    sideBunkersTotal = sideBunkersTotal + bunkers.Length;
                }
            }
            
        }
    }

    Bunker[] GetBunkers(int side, int sidePos)
    {
        Transform bunkersTransform = transform.Find("Scene_1/Bunkers" + side + sidePos);
        if (bunkersTransform != null)
        {
            return bunkersTransform.GetComponentsInChildren<Bunker>();
        }
        return null;
    }
}
