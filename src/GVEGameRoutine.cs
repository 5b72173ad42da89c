/*
 * Builds the co-op battle scene from the room's member list and puts every player into the fight.
 * Start resets the level's temporary data and then runs StartGame. StartGame starts the level
 * music, then creates and spawns one character per occupied member slot if no local player exists
 * yet. After that it clears battle data, starts scoring, lets only the room host start task
 * spawning, and finally moves every character to its bunker. Each slot index names that member's
 * spawn point and bunker, and GVEPlayerManager registers controllers by that same index for later
 * lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ixvovik;

public class GVEGameRoutine : MonoBehaviour
{

    public CloseUpNormalEvent[] closeUpConfigs;

    /// <summary>
    /// Child name under this transform, filled with a slot index; for example, slot 2 gives
    /// "Player_Spawn_2".
    /// </summary>
    private String enterPointPlayerName = "Player_Spawn_{0}";
    /// <summary>
    /// Searched scene-wide with GameObject.Find rather than under this transform; for example, slot
    /// 2 gives "Bunker0/p_0_2".
    /// </summary>
    private String bunker0Name = "Bunker0/p_0_{0}";


    void Start()
    {
        // dataManager for level
        PVEGameManager.Instance.DataManager.ResetTempData();
        // Temp data is reset before StartGame, so nothing left from an earlier level reaches the
        // new round.
        StartGame();
    }

    public void StartGame()
    {
        // Starts the background music through GVELevelManager, whose audio source is set in its
        // Awake.
        GVELevelManager.Instance.OnGameStart();

        // 创建玩家 
        if (GVEPlayerManager.Instance.localPlayer == null)
        {
            // AddPlayers registers controllers by slot index, and SpawnPlayers looks them up by
            // that index, so the two must run in this order.
            AddPlayers();
            SpawnPlayers();
        }
        PVEGameManager.Instance.ClearBattleData();

        // 分数统计
        GVEPlayerManager.Instance.StartScore();
        // 任务线
        if (GVEManager.Instance.IsRoomHost)
        {
            // Task spawning runs only on the room host. GVEManager makes a client the host when
            // the current host leaves.
            GVETaskLevel.Instance.StartSpawn();
        }
        // Runs last, because it needs every controller registered and spawned.
        MakePlayerEnterGame();        
    }

    private void AddPlayers()
    {
        GVEPlayer[] members = GVEPlayerManager.Instance.Members;
        PVEUIManager.Instance.InitGveMode(members);
        PVEUIManager.Instance.gveBattle.ShowTipInDuration("coop018",3);

        // Members is indexed by room slot, and empty slots are null and skipped. The slot index i
        // becomes the spawn point, the registration key and, for non-local players, the unitId.
        for (int i = 0; i < members.Length; ++i)
        {
            if (members[i] == null)
                continue;

            if (members[i].IsLocal)
            {
                CreateLocalPlayer(i, members[i]);
            }
            else if (members[i].IsRobot)
            {
                CreateOfflinePlayer(i, members[i]);
            }
            else
            {
                CreateNetworkPlayer(i, members[i]);
            }
        }
        
    }

    private void CreateLocalPlayer(int id, GVEPlayer member)
    {
        Transform spawn =  transform.Find(String.Format(enterPointPlayerName, id));
        GameObject player = PoolUtils.Spawn("Characters/Prefabs/Soldier_GVE", spawn.position, spawn.rotation, EPoolType.Unit);
        // Clears any parent so the character sits at the scene root.
        player.transform.SetParent(null);
        player.name = member.ToString();

        ActionController playerController = player.GetComponent<ActionController>();
        
        // role<local::ActorData>
        ActorData data = InitLocalPlayerData();        
        // The local player's unitId comes from LocalId, not from the slot index used for its spawn
        // point and registration.
        data.unitId = GVEPlayerManager.Instance.LocalId;
        playerController.InitWithData(data);

        // Only the local player is registered with ActorManager as LocalPlayer and gets the
        // camera.
        ActorManager.Instance.RegisterActor(playerController, GROUP_ID.LocalPlayer);
        GVEPlayerManager.Instance.RegisterPlayer(id, playerController);
        PVECameraController.Instance.Init(0);
    }

    private void CreateNetworkPlayer(int id, GVEPlayer member)
    {
        Transform spawn = transform.Find(String.Format(enterPointPlayerName, id));
        GameObject player = PoolUtils.Spawn("Characters/Prefabs/Soldier_GVE_Client", spawn.position, spawn.rotation, EPoolType.Unit);
        player.transform.SetParent(null);
        player.name = member.ToString();

        // Remote humans use the simulated driver, which follows network state instead of running
        // local AI.
        player.GetComponent<AIPlayerOffline>().Enable(false);
        player.GetComponent<AIPlayerSimulate>().Enable(true);

        // role<local::ActorData>        
        ActorData data = InitNetPlayerData(member.MemInfo);
        data.unitId = id;
        ActionController playerController = player.GetComponent<ActionController>();
        playerController.InitWithData(data);
        GVEPlayerManager.Instance.RegisterPlayer(id, playerController);
    }

    private void CreateOfflinePlayer(int id, GVEPlayer member)
    {
        Transform spawn = transform.Find(String.Format(enterPointPlayerName, id));
        GameObject player = PoolUtils.Spawn("Characters/Prefabs/Soldier_GVE_Client", spawn.position, spawn.rotation, EPoolType.Unit);
        player.transform.SetParent(null);
        player.name = member.ToString();

        // 如果是房主，本地机器人 当成 本地玩家， 否则，本地机器人 当成 客户端玩家来处理
        if (GVEManager.Instance.IsRoomHost)
        {
            player.GetComponent<AIPlayerSimulate>().Enable(false);
            player.GetComponent<AIPlayerOffline>().Enable(true);
        }
        else
        {
            player.GetComponent<AIPlayerOffline>().Enable(false);
            player.GetComponent<AIPlayerSimulate>().Enable(true);
        }                

        ActorData data = InitOffliePlayerData(member.MemInfo);
        data.unitId = id;

        ActionController playerController = player.GetComponent<ActionController>();
        playerController.InitWithData(data);
        GVEPlayerManager.Instance.RegisterPlayer(id, playerController);
    }

    private ActorData InitNetPlayerData(GvEMemberInfo info)
    {
        ActorData data = new ActorData();
        data.hp = info.hp;
        data.speed = 6;
        data.armor = info.armor;
        data.name = info.name;
        // Remote players get both weapon ids and three fixed skills, 1001 to 1003, each built with
        // the same other arguments.
        data.botWeaponIds = new int[] { info.primaryWeaponId, info.secondWeaponId };
        data.skills = new List<EquipSkill>();
        data.skills.Add(new EquipSkill(0, 1001, 99, 0));
        data.skills.Add(new EquipSkill(0, 1002, 99, 0));
        data.skills.Add(new EquipSkill(0, 1003, 99, 0));

        return data;
    }

    private ActorData InitOffliePlayerData(GvEMemberInfo info)
    {
        ActorData data = new ActorData();
        data.hp = info.hp;
        data.name = info.name;
        data.speed = 6;
        data.armor = info.armor;
        data.botWeaponIds = new int[] { info.primaryWeaponId };
        // Robot damage scales with fight power; for example, 10000 gives 25.
        data.weaponDamage = info.fightPower / 400;
        data.aiHitPercent = 75;
        return data;
    }

    private ActorData InitLocalPlayerData()
    {
        ActorData data = new ActorData();

        // use data in debugMode
        if (GVELevelManager.Instance.IsDebug)
        {
            // IsDebug on GVELevelManager returns false, so this branch never runs; when enabled it
            // returns the debug data in place of the role data.
            GVELevelManager.Instance.TryToUseDebugData(data);
            return data;
        }

        // 角色属性**
        UserRoleInfo info = UserRoleManager.Instance.userRoleInfo;
        data.hp = info.roleAttr.maxHp;
        data.armor = info.roleAttr.defense;

        data.playerWeapons = new WeaponData[2];
        data.playerWeapons[0] = info.GetPrimaryWeapon();
        data.playerWeapons[1] = info.GetSecondaryWeapon();
        
        data.criticalPercent = info.roleAttr.critRate;
        // The role's factor is a bonus added on top of 1; for example, 0.2 gives a reload speed of
        // 1.2.
        data.reloadSpeedFactor = 1 + info.roleAttr.reloadSpeedFactor;
        data.propCdFactor = info.roleAttr.propCdFactor;

        data.speed = 6;
        data.propStrength = info.roleAttr.propStrength;
        data.skills = PreparePage.skills;

        return data;
    }

    private void SpawnPlayers()
    {
        GVEPlayer[] members= GVEPlayerManager.Instance.Members;
        for (int i = 0; i < members.Length; ++i )
        {

            if (members[i] != null)
            {
                // Relies on AddPlayers having registered a controller at the same index for every
                // non-null member.
                ActionController controller = GVEPlayerManager.Instance.GetPlayerByIndex(i);
                controller.Spawn();
            }
        }
    }

    private void MakePlayerEnterGame()
    {
        PVEUIManager.Instance.HideBattleControl();
        GVEPlayer[] members = GVEPlayerManager.Instance.Members;
        for (int i = 0; i < members.Length; ++i)
        {
            // Remote humans and robots are placed straight at their bunkers. The local player is
            // handled below and walks there.
            if (members[i] != null && !members[i].IsLocal)
            {
                // 掩体
                ActionController controller = GVEPlayerManager.Instance.GetPlayerByIndex(i);
                DirectEnterGame(i, controller.AIAgent);
            }
        }

        // 本地机器人，和 房主
        int localId = GVEPlayerManager.Instance.LocalId;
        ActionController localcontroller = GVEPlayerManager.Instance.localPlayer;

        // The cast yields null if the local agent is not an AIPlayerBase.
        FindPathEnterGame(localId, localcontroller.AIAgent as AIPlayerBase);        

    }

    private void DirectEnterGame(int index, AIAgent player)
    {
        String bunkerName = String.Format(bunker0Name, index);
        GameObject enterPoint = GameObject.Find(bunkerName).gameObject;

        Bunker bunker = enterPoint.GetComponent<Bunker>();

        // Any agent that is not AIPlayerSimulate is cast to AIPlayerOffline. OnMoveEnd right after
        // ApplyBunker completes the move at once, with no walking.
        if (player is AIPlayerSimulate)
        {
            (player as AIPlayerSimulate).GotoBunker0(bunker);

        }
        else
        {            
            (player as AIPlayerOffline).ApplyBunker(bunker);
            (player as AIPlayerOffline).OnMoveEnd();
        }
    }

    private void FindPathEnterGame(int index, AIPlayerBase player)
    {
        String mapName = String.Format(enterPointPlayerName, index);
        GameObject enterPoint = transform.Find(mapName).gameObject;
        // Teleports the player to the spawn point named by LocalId, then sends it along a path to
        // that bunker's cover position.
        player.cachedTr.position = enterPoint.transform.position;

        String bunkerName = String.Format(bunker0Name, index);
        GameObject bunkerObj = GameObject.Find(bunkerName).gameObject;

        Bunker bunker = bunkerObj.GetComponent<Bunker>();
        Vector3 winPos = bunker.GetCoverPosition();
        player.FindPathToPos(winPos, bunker);
    }
}
