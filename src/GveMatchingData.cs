/*
 * Tracks the members of a cooperative match on this client and applies network broadcasts to them.
 * GVEPlayerManager is filled by Init with GVEPlayer records, each stored in the slot given by its
 * unit id, and then RegisterPlayer attaches an ActionController to each unit. OnPlayerBroadcast
 * routes each incoming broadcast by type to a handler that forwards actions to living units or
 * updates health, death, respawn, score and loading state. Every frame, Update runs three timers:
 * a score tick and a team-over countdown on the room host, and revival countdowns on every client.
 * GVEPlayer holds per-member match data, StageLevelAward records loot per stage, and GvEMemberInfo
 * holds profile values with defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ixvovik;
using Ixvovik.Protocol;
public class GVEPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Seconds a dead member waits before an automatic respawn request. StartDeadTimmer copies it
    /// into DeadCd, and MarkDead shows it. It is static and writable, so a change affects every
    /// later death.
    /// </summary>
    public static int RevivalDuration = 30;
    /// <summary>
    /// Seconds of team-over countdown the host runs after everyone is dead. A value of zero stops
    /// UpdateTeamOver from counting at all, so the stage is never reported lost.
    /// </summary>
    public static int TeamOverDuration = 10;
    /// <summary>
    /// Score the host adds to a member who spends coins to revive someone other than themselves
    /// (see OnPlayerRespawn).
    /// </summary>
    public static int ScoreByUseCoin = 1000;

    public static GVEPlayerManager Instance
    {
        get
        {
            // The single instance is held by GameRoot, not by this class.
            return GameRoot.Instance.gvePlayerManager;
        }
    }
    /// <summary>
    /// Indexed directly by unit id, so ids must lie in 0 to Max_Player_Count - 1. A null slot is
    /// empty or belongs to a member who has left.
    /// </summary>
    private GVEPlayer[] members = new GVEPlayer[GVERoomManager.Max_Player_Count];
    //Dictionary Key: GVEPlayer Id; Value: ActionController
    private Dictionary<int, ActionController> playerMap = new Dictionary<int, ActionController>();
    //Since robots are all in the list of members, we need to manage the players specially
    private List<int> playerIds = new List<int>();
    /// <summary>
    /// Set by RegisterPlayer when the registered index equals LocalId.
    /// </summary>
    public ActionController localPlayer;

    /// <summary>
    /// Gate for the host's periodic score tick. StartScore and StopScore toggle it.
    /// </summary>
    private bool isScoreIncrStart = false;
    /// <summary>
    /// Set once the team-over countdown expires. It halts every revival countdown until Clear.
    /// </summary>
    private bool isStopRevival = false;
    /// <summary>
    /// Counts score ticks. At 3, the host broadcasts all scores and the count restarts.
    /// </summary>
    private int scoreSyncTime = 0;
    //存储本机Id
    private int localId = 0;
    public int LocalId { get { return localId; } }

    public GVEPlayer[] Members { get { return members; } }

    public List<int> PlayerIds { get { return playerIds; } }

    private GVEActionSender sender;

    /// <summary>
    /// Set by the team-over broadcast and cleared by any respawn, which cancels the countdown.
    /// </summary>
    bool isTeamOver = false;
    /// <summary>
    /// Accumulates frame time so teamoverDuration drops once per second.
    /// </summary>
    float teamoverDeltaTime = 0f;
    /// <summary>
    /// Accumulates frame time for the one-second score tick.
    /// </summary>
    float deltaTime = 0f;
    /// <summary>
    /// Whole seconds left in the team-over countdown.
    /// </summary>
    int teamoverDuration = 0;

    /// <summary>
    /// Each non-null player goes into the slot named by its own Id, not by its position in
    /// _players. playerIds is appended without being reset, so Clear must run before a new roster
    /// is loaded. A repeated Id overwrites its slot but is listed twice. The sender is kept for
    /// every outgoing message.
    /// </summary>
    public void Init(GVEPlayer[] _players, GVEActionSender _sender)
    {
        for (int i = 0; i < _players.Length; i++)
        {
            if (_players[i] == null) continue;
            if (_players[i].IsLocal)
            {
                localId = _players[i].Id;
            }
            members[_players[i].Id] = _players[i];
            playerIds.Add(_players[i].Id);
        }

        sender = _sender;
    }

    /// <summary>
    /// Resets all per-match state. members gets a new array, so any array obtained earlier through
    /// Members still holds the old roster. sender is kept.
    /// </summary>
    public void Clear()
    {
        playerMap.Clear();
        playerIds.Clear();
        members = new GVEPlayer[GVERoomManager.Max_Player_Count];
        localPlayer = null;
        localId = 0;
        scoreSyncTime = 0;

        teamoverDeltaTime = 0;
        deltaTime = 0;
        teamoverDuration = 0;
        isStopRevival = false;
        isScoreIncrStart = false;
        isTeamOver = false;
    }

    /// <summary>
    /// The first controller registered for an index is kept, and a duplicate only logs. localPlayer
    /// is assigned before that check, so a duplicate for the local id still replaces localPlayer.
    /// </summary>
    public void RegisterPlayer(int index, ActionController ac)
    {
        if (LocalId == index)
        {
            localPlayer = ac;
        }
        if (!playerMap.ContainsKey(index))
        {
            playerMap.Add(index, ac);
        }
        else
        {
            Log.W("the player index [{0}] is already added to the map", index);
        }
    }
    /// <summary>
    /// Unknown ids give null, which every broadcast handler checks before forwarding.
    /// </summary>
    public ActionController GetPlayerByIndex(int index)
    {
        if (playerMap.ContainsKey(index))
            return playerMap[index];
        return null;
    }

    public void StartScore()
    {
        isScoreIncrStart = true;
    }

    public void StopScore()
    {
        isScoreIncrStart = false;
    }

    /// <summary>
    /// 某个人离开游戏
    /// </summary>
    /// <param name="unitId"></param>
    /// <returns>true:本机成为房主，接管机器人,false:不需要转移房主</returns>
    public bool SomeOneLeaveInGame(int unitId, int hostId)
    {
        // Unknown or out-of-range ids return false, so a repeated leave notice for a slot already
        // cleared does nothing.
        if (GetMember(unitId) == null)
        {
            return false;
        }
        Assert.Be(localId != unitId, " Server notify myself is offline ?? what a f*ck {0}", unitId);

        // Only a unit with a controller has its hit points zeroed, is hidden, is removed from
        // playerIds and is announced. Its slot is cleared either way.
        if (playerMap.ContainsKey(unitId))
        {
            playerMap[unitId]._hitPoint.Value = 0f;
            playerMap[unitId].gameObject.SetActive(false);
            playerIds.Remove(unitId);
            PVEUIManager.Instance.gveBattle.MakeOffline(unitId, hostId);
            var txt_line = Localization.Instance.GetText("float112");
            // The name is read from members[unitId], which must happen before the slot is set to
            // null below.
            HudManager.Instance.PopSimpleAlertView(string.Format(txt_line, members[unitId].MemInfo.name), false);
        }

        members[unitId] = null;

        // The host role passes here only when the local client was not host and the server names
        // it as the new host. Example: the host leaves, hostId equals localId, every robot is
        // switched to local offline AI, and the method returns true.
        if (!GVEManager.Instance.IsRoomHost && hostId == localId)
        {
            members[localId].IsRoomHost = true;

            //连接层主为本机，将客户端内存中的数据转移
            for (int i = 0; i < members.Length; i++)
            {
                if (members[i] == null) continue;
                if (members[i].IsRobot)
                {
                    ChangeRobotToAIDrivedInLocal(members[i].Id);
                }
            }
            //逻辑上，不需要给服务器上报，转化为服务器驱动后，会给客户端广播条目
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only sends the request. The coin deduction happens later in OnPlayerRespawn, once the
    /// respawn broadcast arrives with byCoin set. If the local balance is below the cost from
    /// GetCoinConsume, nothing is sent.
    /// </summary>
    public void SaveUnitByCoin(int unitId)
    {
        if (members[localId] == null)
        {
            return;
        }

        var coin = GetCoinConsume(unitId);

        if (members[localId].MemInfo.coin < coin)
        {
            return;
        }

        sender.SendRevivalByUseCoin(localId, unitId, coin);
    }

    /// <summary>
    /// Moves a robot from its AIPlayerSimulate driver to AIPlayerOffline and hands over the current
    /// bunker, so the robot keeps its cover position. Ids without a controller are ignored.
    /// </summary>
    private void ChangeRobotToAIDrivedInLocal(int id)
    {
        if (!playerMap.ContainsKey(id))
        {
            return;
        }
        ActionController ac = playerMap[id];

        ac.gameObject.GetComponent<AIPlayerSimulate>().Enable(false);
        Bunker bunker = ac.gameObject.GetComponent<AIPlayerSimulate>().CurrentBunker;
        ac.gameObject.GetComponent<AIPlayerOffline>().Enable(true, bunker);
    }

    #region Broadcast

    /// <summary>
    /// The raw dtype is cast to BroadcastDataType to pick a handler. Each handler casts data to its
    /// own message type.
    /// </summary>
    public void OnPlayerBroadcast(BroadcastData data)
    {
        switch ((BroadcastDataType)data.dtype)
        {
            case BroadcastDataType.GVE_Player_Crounch:
                OnPlayerCrouch(data.data);
                break;
            case BroadcastDataType.GVE_Player_Reload:
                OnPlayerReload(data.data);
                break;
            case BroadcastDataType.GVE_Player_ReloadEnd:
                OnPlayerReloadEnd(data.data);
                break;
            case BroadcastDataType.GVE_Player_SendShoot:
                OnPlayerSendShoot(data.data);
                break;
            case BroadcastDataType.GVE_Player_Stand:
                OnPlayerStand(data.data);
                break;
            case BroadcastDataType.GVE_Player_SwitchCover:
                OnPlayerSwitchCover(data.data);
                break;
            case BroadcastDataType.GVE_Player_SwitchWeapon:
                OnPlayerSwitchWeapon(data.data);
                break;
            case BroadcastDataType.GVE_Player_UseSkill:
                OnPlayerUseSkill(data.data);
                break;
            case BroadcastDataType.GVE_Player_SkillFire:
                OnPlayerSkillFire(data.data);
                break;
            case BroadcastDataType.GVE_Player_HealthSync:
                OnPlayerHealthSync(data.data);
                break;
            case BroadcastDataType.GVE_Player_Rotate:
                OnPlayerRotate(data.data);
                break;
            case BroadcastDataType.GVE_Player_Score:
                OnPlayerScore(data.data);
                break;
            case BroadcastDataType.GVE_Player_Dead:
                OnPlayerDead(data.data);
                break;
            case BroadcastDataType.GVE_Player_ReSpawn:
                OnPlayerRespawn(data.data);
                break;
            case BroadcastDataType.GVE_Player_TeamOver:
                OnPlayerTeamOver(data.data);
                break;
            case BroadcastDataType.GVE_Loading_progress:
                OnLoading(data.data);
                break;
            case BroadcastDataType.GVE_Revival_UseCoin:
                OnRevivalByCoin(data.data);
                break;
            default:
                Log.W("[GVEPlayerManager] Can't deal with msg with type {0}", (BroadcastMsgType)data.dtype);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Runs in order: score tick (host only), revival countdowns, then the team-over countdown
    /// (host only).
    /// </summary>
    void Update()
    {
        UpdateScore();
        UpdateRevival();
        
        UpdateTeamOver();
    }
    /// <summary>
    /// Non-host clients never accumulate score locally; they get absolute scores from the host in
    /// OnPlayerScore.
    /// </summary>
    private void UpdateScore()
    {
        if (!GVEManager.Instance.IsRoomHost) return;

        if (!isScoreIncrStart) return;

        deltaTime += Time.deltaTime;

        // Leftover time past one second is dropped when deltaTime resets. Example: at 60 frames
        // per second the tick fires on the 61st frame, so each tick lasts slightly more than a
        // second.
        if (deltaTime > 1.0f)
        {
            scoreSyncTime++;
            AutoIncrementScore();
            deltaTime = 0f;
        }

        // After the third tick, the host sends every member's score and updates its own score
        // display, which gives one sync about every three seconds.
        if (scoreSyncTime == 3)
        {
            if (sender == null)
            {
                return;
            }
            sender.SendPlayerScore(members);
            for (int i = 0; i < members.Length; i++)
            {
                if (members[i] == null) continue;
                PVEUIManager.Instance.gveBattle.ScoreChange(i, members[i].Score);
            }
            scoreSyncTime = 0;
        }
    }

    /// <summary>
    /// IsDeading is set only through StartDeadTimmer, which runs only for the local player and
    /// offline teammates. So each client counts down just the units it drives.
    /// </summary>
    private void UpdateRevival()
    {
        if (isStopRevival)
        {
            return;
        }

        for (int i = 0; i < members.Length; i++)
        {
            if (members[i] == null) continue;

            if (members[i].IsDeading == false)
            {
                continue;
            }

            members[i].DeadCd -= Time.deltaTime;

            // Example: DeadCd starts at 30 and loses each frame's time. On the frame it reaches
            // zero, RivivePlayer clears IsDeading, so the request is sent once.
            if (members[i].DeadCd <= 0)
            {
                RivivePlayer(i, false, 0);
            }
        }
    }

    /// <summary>
    /// Host only. It starts when OnPlayerTeamOver sets isTeamOver and stops when a respawn clears
    /// it.
    /// </summary>
    private void UpdateTeamOver()
    {
        if (!GVEManager.Instance.IsRoomHost)
        {
            return;
        }
        if (isTeamOver && TeamOverDuration != 0)
        {
            teamoverDeltaTime += Time.deltaTime;

            if (teamoverDeltaTime >= 1.0f)
            {
                teamoverDuration--;
                // Example: TeamOverDuration 10 gives ten one-second steps, and then revivals stop
                // and the loss is reported. Later steps take the count below zero, so it never
                // equals zero again and the loss is reported once.
                if (teamoverDuration == 0)
                {
                    isStopRevival = true;
                    GVEManager.Instance.StageLooseOnHost();
                }
                teamoverDeltaTime = 0f;
            }

        }
    }

    /// <summary>
    /// 复活
    /// </summary>
    /// <param name="id">Index.</param>
    /// <param name="bycoin">If set to <c>true</c> bycoin.</param>
    /// <param name="coins">Coins.</param>
    private void RivivePlayer(int id, bool bycoin, int coins = 0)
    {
        // IsDeading is cleared first so UpdateRevival does not send again next frame. The unit
        // actually returns when the GVE_Player_ReSpawn broadcast is handled.
        members[id].IsDeading = false;
        sender.SendPlayerRespawn(id, bycoin, coins);
    }

    private void StartDeadTimmer(int id)
    {
        members[id].IsDeading = true;
        // Starts the countdown that UpdateRevival decrements each frame.
        members[id].DeadCd = RevivalDuration;
    }

    /// <summary>
    /// Each living, registered member gains 3 per tick, about 9 between score syncs. Dead or
    /// unregistered members gain nothing.
    /// </summary>
    private void AutoIncrementScore()
    {
        for (int i = 0; i < members.Length; i++)
        {
            if (members[i] == null) continue;
            var unitId = members[i].Id;
            if (playerMap.ContainsKey(unitId))
            {
                if (playerMap[unitId].IsAlived)
                {
                    members[unitId].Score += 3;
                }
            }
        }
    }

    /// <summary>
    /// Only members with a controller are counted. If none are registered, isAllDead stays true and
    /// a team-over is sent.
    /// </summary>
    private void CheckTeamOver()
    {
        var isAllDead = true;
        for (int i = 0; i < members.Length; i++)
        {
            if (members[i] == null) continue;
            var unitId = members[i].Id;
            if (playerMap.ContainsKey(unitId))
            {
                // One living member is enough to keep isAllDead false.
                isAllDead = isAllDead && !playerMap[unitId].IsAlived;
            }
        }
        if (isAllDead)
        {
            sender.SendTeamOver();
        }
    }

    /// <summary>
    /// Kills the local player's agent, starts its revival timer and turns on the death screen
    /// effect, which OnPlayerRespawn turns off.
    /// </summary>
    private void MakeLocalPlayerDead(ActionController ac)
    {
        (ac.AIAgent as AIPlayerGVE).Suicide();
        StartDeadTimmer(ac.ConfigData.unitId);
        EventDispatcher.SendEvent("ShowDeadEffect", true);
    }

    /// <summary>
    /// The same death path for an offline teammate this client drives, without the screen effect.
    /// </summary>
    private void MakeLocalOfflinePlayerDead(ActionController ac)
    {
        (ac.AIAgent as AIPlayerOffline).Suicide();
        StartDeadTimmer(ac.ConfigData.unitId);
    }

    #region broadcast process
    /// <summary>
    /// Every action handler follows this pattern: look up the controller and forward only if it is
    /// alive. Actions for dead or unregistered units are dropped.
    /// </summary>
    private void OnPlayerCrouch(object data)
    {
        var uniCrouch = data as GVEPlayerCrounch;
        var task = GetPlayerByIndex(uniCrouch.unitId);
        if (task != null && task.IsAlived)
            task.gveActionReceiver.OnCrouch(uniCrouch);
    }

    private void OnPlayerReload(object data)
    {
        var uniReload = data as GVEPlayerReload;
        var task = GetPlayerByIndex(uniReload.unitId);
        if (task != null && task.IsAlived)
            task.gveActionReceiver.OnReload(uniReload);
    }

    private void OnPlayerReloadEnd(object data)
    {
        var uniReloadEnd = data as GVEPlayerReloadEnd;
        var task = GetPlayerByIndex(uniReloadEnd.unitId);
        if (task != null && task.IsAlived)
            task.gveActionReceiver.OnReloadEnd(uniReloadEnd);
    }

    private void OnPlayerSendShoot(object data)
    {
        var uniSendShoot = data as GVEPlayerSendShoot;
        var task = GetPlayerByIndex(uniSendShoot.unitId);
        if (task != null && task.IsAlived)
            task.gveActionReceiver.OnSendShoot(uniSendShoot);
    }

    private void OnPlayerStand(object data)
    {
        var uniStand = data as GVEPlayerStand;
        var task = GetPlayerByIndex(uniStand.unitId);
        if (task != null && task.IsAlived)
            task.gveActionReceiver.OnStand(uniStand);
    }

    private void OnPlayerSwitchCover(object data)
    {
        var uniSitch = data as GVEPlayerSwitchCover;
        var task = GetPlayerByIndex(uniSitch.unitId);
        if (task != null && task.IsAlived)
            task.gveActionReceiver.OnSwitchCover(uniSitch);
    }

    private void OnPlayerSwitchWeapon(object data)
    {
        var uniSitchWeapon = data as GVEPlayerSwitchWeapon;
        var task = GetPlayerByIndex(uniSitchWeapon.unitId);
        if (task != null && task.IsAlived)
            task.gveActionReceiver.OnSwitchWeapon(uniSitchWeapon);
    }

    private void OnPlayerUseSkill(object data)
    {
        var uniUseSkill = data as GVEPlayerUseSkill;
        var task = GetPlayerByIndex(uniUseSkill.unitId);
        if (task != null && task.IsAlived)
            task.gveActionReceiver.OnUseSkill(uniUseSkill);
    }

    private void OnPlayerSkillFire(object data)
    {
        var skillFire = data as GVEPlayerSkillFire;
        var task = GetPlayerByIndex(skillFire.unitId);
        if (task != null && task.IsAlived)
            task.gveActionReceiver.OnSkillFireDmg(skillFire);
    }

    /// <summary>
    /// The local player and offline teammates skip OnDead because this client kills them itself in
    /// OnPlayerHealthSync.
    /// </summary>
    private void OnPlayerDead(object data)
    {
        var playerDead = data as GVEPlayerDead;
        if (GetMember(playerDead.unitId) == null)
        {
            return;
        }
        var task = GetPlayerByIndex(playerDead.unitId);
        if (task != null && !task.AIAgent.IsLocalPlayer && !task.AIAgent.IsTeamOfflinePlayer)
            task.gveActionReceiver.OnDead(playerDead);

        //死亡后的逻辑，此时进入倒计时状态，需要点击复活
        members[playerDead.unitId].DeadTimes++;
        // DeadTimes is incremented before the cost is computed, so the first death already costs 1
        // coin.
        var coin_consume = GetCoinConsume(playerDead.unitId);
        PVEUIManager.Instance.gveBattle.MarkDead(playerDead.unitId, RevivalDuration, coin_consume);
        // Only the host decides whether the whole team is down.
        if (GVEManager.Instance.IsRoomHost)
        {
            CheckTeamOver();
        }
    }

    /// <summary>
    /// Rotation is applied even to dead units, unlike the other actions.
    /// </summary>
    private void OnPlayerRotate(object data)
    {
        var playerRotate = data as GVEPlayerRotate;
        var task = GetPlayerByIndex(playerRotate.unitId);
        if (task != null)
            task.gveActionReceiver.OnPlayerRotate(playerRotate);
    }


    /// <summary>
    /// Damage applies to any registered unit. Only units this client drives (the local player or an
    /// offline teammate) are pushed into death here; remote units just mirror the broadcast health.
    /// </summary>
    void OnPlayerHealthSync(object data)
    {
        var playerHealth = data as GVEPlayerHealthSync;
        int unitId = playerHealth.unitId;
        if (playerMap.ContainsKey(unitId))
        {
            ActionController ac = playerMap[unitId];

            if (ac.AIAgent.IsLocalPlayer && ac.IsAlived)
            {
                ac.TakeDamage(null, playerHealth.damage);
                PVEUIManager.Instance.OnPlayerHpChange((int)ac._hitPoint.Value, ac.ConfigData.hp, playerHealth.damage);

                if (!ac.IsAlived)
                {
                    MakeLocalPlayerDead(ac);
                }
            }
            else if (ac.AIAgent.IsTeamOfflinePlayer && ac.IsAlived)
            {
                ac.TakeDamage(null, playerHealth.damage);
                if (!ac.IsAlived)
                {
                    MakeLocalOfflinePlayerDead(ac);
                }
            }
            else
            {
                //远程玩家的处理：服务器只要不断广播自动驾驶状态下的血量就好了，然后播放

                ac.TakeDamage(null, playerHealth.damage);
            }

            PVEUIManager.Instance.gveBattle.HpChange(unitId, ac.HpPercent);
        }
    }

    /// <summary>
    /// The host adds per-unit deltas to its own totals. A non-host applies absolute scores only
    /// when the message comes from the host, and ignores deltas.
    /// </summary>
    void OnPlayerScore(object data)
    {
        var playerScore = data as GVEPlayerScore;
        //主播端通过 delta值，叠加到自己数据上，
        if (GVEManager.Instance.IsRoomHost)
        {
            for (int i = 0; i < playerScore.scores.Count; i++)
            {
                var member = GetMember(playerScore.scores[i].unitId);
                if (member == null) continue;
                member.Score += playerScore.scores[i].deltaScore;
            }
        }
        else if (playerScore.fromHost)//子端接收主播同步
        {
            for (int i = 0; i < playerScore.scores.Count; i++)
            {
                int index = playerScore.scores[i].unitId;
                if (GetMember(index) == null) continue;
                members[index].Score = playerScore.scores[i].score;
                PVEUIManager.Instance.gveBattle.ScoreChange(index, members[index].Score);
            }
        }
    }

    /// <summary>
    /// Ignored for unknown units and for units already alive, so a duplicate respawn does nothing.
    /// </summary>
    void OnPlayerRespawn(object data)
    {
        var playerRespawn = data as GVEPlayerReSpawn;
        if (!playerMap.ContainsKey(playerRespawn.unitId))
        {
            return;
        }

        ActionController ac = playerMap[playerRespawn.unitId];

        //只考虑死亡状态的复活
        if (ac.IsAlived)
            return;

        if (ac.AIAgent.IsLocalPlayer)
        {
            EventDispatcher.SendEvent("ShowDeadEffect", false);
        }

        PVEUIManager.Instance.gveBattle.MarkAlive(playerRespawn.unitId);
        // Any respawn hides the team-over display and cancels the countdown below, because the
        // team is no longer all dead.
        PVEUIManager.Instance.gveBattle.MakeTeamOver(false, TeamOverDuration);

        if ((ac.AIAgent.IsLocalPlayer || ac.AIAgent.IsClientPlayer))
        {
            (ac.AIAgent as AIPlayerBase).Reborn();
        }

        if (ac.AIAgent.IsTeamOfflinePlayer)
        {
            (ac.AIAgent as AIPlayerOffline).Reborn();
        }

        isTeamOver = false;

        // Coin revivals charge the saver on every client, so balances stay in step. The host's
        // ScoreByUseCoin bonus goes only to a saver who revived someone else.
        if (!playerRespawn.byCoin) return;

        var saver = GetMember(playerRespawn.saverId);
        if (saver == null)
            return;

        saver.MemInfo.coin -= playerRespawn.coin;
        PVEUIManager.Instance.gveBattle.UpdatePlayerCoin(playerRespawn.saverId, saver.MemInfo.coin, saver.IsLocal);

        if (GVEManager.Instance.IsRoomHost)
        {
            if (playerRespawn.unitId != playerRespawn.saverId)
                members[playerRespawn.saverId].Score += ScoreByUseCoin;
        }
    }

    /// <summary>
    /// Every client shows the team-over display and arms the countdown, but only the host
    /// decrements it in UpdateTeamOver.
    /// </summary>
    void OnPlayerTeamOver(object data)
    {
        var tver = data as GVEPlayerTeamOver;

        PVEUIManager.Instance.gveBattle.MakeTeamOver(true, TeamOverDuration);

        isTeamOver = true;
        teamoverDuration = TeamOverDuration;
        teamoverDeltaTime = 0f;
    }

    /// <summary>
    /// The targeted client revives itself, and the host revives robots. Robots are never local, so
    /// one request never revives the same unit twice here.
    /// </summary>
    void OnRevivalByCoin(object data)
    {
        var revival_coin = data as GVERevivalUseCoin;
        if (revival_coin.tunitId == localId)
        {
            RivivePlayer(revival_coin.tunitId, true, revival_coin.coins);
        }
        if (GVEManager.Instance.IsRoomHost)
        {
            var target = GetMember(revival_coin.tunitId);
            if (target != null && target.IsRobot)
            {
                RivivePlayer(revival_coin.tunitId, true, revival_coin.coins);
            }
        }
    }

    /// <summary>
    /// Finds the member whose Id matches, stores the progress and raises OnGVELoading with the id
    /// and progress.
    /// </summary>
    void OnLoading(object data)
    {
        int index = 0;
        var loading = data as GVELoadProgress;
        for (int i = 0; i < members.Length; i++)
        {
            if (members[i] == null) continue;
            if (members[i].Id == loading.id)
            {
                members[i].progress = loading.progress;
                EventDispatcher.SendEvent("OnGVELoading", members[i].Id, members[i].progress);
            }
        }
    }

    /// <summary>
    /// Bounds-checked lookup. Unlike direct indexing into members, it returns null for out-of-range
    /// ids.
    /// </summary>
    private GVEPlayer GetMember(int unitId)
    {
        if (unitId < 0 || unitId >= members.Length)
            return null;
        return members[unitId];
    }

    /// <summary>
    /// Revival cost grows with deaths: DeadTimes 1 costs 1, DeadTimes 2 costs 2, and 0 or 3 and
    /// above cost 3.
    /// </summary>
    private int GetCoinConsume(int unitId)
    {
        if (members[unitId].DeadTimes < 3 && members[unitId].DeadTimes > 0)
            return members[unitId].DeadTimes;
        return 3;
    }

    #endregion
}

/// <summary>
/// Loot earned at one stage level, added through GVEPlayer.AddLevelAwards.
/// </summary>
public class StageLevelAward
{
    public int stageLevelId;
    public int index;
    public List<MatchGveLootItem> awards;
}

//Data manager
public class GVEPlayer
{
    /// <summary>
    /// Slot index in GVEPlayerManager.members, also used as the unit id in broadcasts.
    /// </summary>
    private int id = 0;
    private bool isRobot = false;
    //serverId
    private int playerId = 0;
    private bool isRoomHost = false;

    private bool isLocal = false;

    private PlayerRoomState state = PlayerRoomState.NotPrepareYet;

    /// <summary>
    /// Constructor for a human member. The room state comes from the caller.
    /// </summary>
    public GVEPlayer(int _id, int _playerId, bool _isLocal, PlayerRoomState _state)
    {
        id = _id;
        playerId = _playerId;
        isLocal = _isLocal;
        isRobot = false;
        Score = 0;
        state = _state;
        MemInfo = new GvEMemberInfo();
        levelAwards = new List<StageLevelAward>();
        DeadTimes = 0;
        progress = 0f;
    }

    /// <summary>
    /// Constructor for a robot. It is never local, and its state keeps the NotPrepareYet default.
    /// </summary>
    public GVEPlayer(int _id, int _shadowPlayerId)
    {
        id = _id;
        playerId = _shadowPlayerId;
        isLocal = false;
        isRobot = true;
        Score = 0;
        MemInfo = new GvEMemberInfo();
        levelAwards = new List<StageLevelAward>();
        progress = 0f;
        DeadTimes = 0;
    }

    public int Id { get { return id; } }
    public int PlayerId { get { return playerId; } }
    public bool IsRobot { get { return isRobot; } }
    public bool IsLocal { get { return isLocal; } }
    /// <summary>
    /// Set to true on the local member by SomeOneLeaveInGame when the host role passes to this
    /// client.
    /// </summary>
    public bool IsRoomHost { get; set; }
    public int Score { get; set; }
    public bool IsDeading { get; set; }
    public float DeadCd { get; set; }
    public int DeadTimes { get; set; }
    public PlayerRoomState State { get { return state; } set { state = value; } }
    public GvEMemberInfo MemInfo { get; set; }
    public List<StageLevelAward> levelAwards { get; set; }

    public float progress { get; set; }

    public void AddLevelAwards(int _index, int _levelId, List<MatchGveLootItem> _loots)
    {
        var lvl_awards = new StageLevelAward();
        lvl_awards.index = _index;
        lvl_awards.stageLevelId = _levelId;
        lvl_awards.awards = _loots;
        levelAwards.Add(lvl_awards);
    }

    /// <summary>
    /// Two members are equal when their Ids match, whatever their other data; GetHashCode hashes
    /// the same id.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is GVEPlayer)
        {
            var oid = (obj as GVEPlayer);
            return Id == oid.Id;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    /// <summary>
    /// Example: a local human with Id 2 and PlayerId 1001 gives "Local_Player_2_1001".
    /// </summary>
    public override string ToString()
    {
        var staff = isLocal ? "Local" : "Network";
        return string.Format("{0}_{1}_{2}_{3}", staff, IsRobot ? "Robot" : "Player", Id, PlayerId);
    }

    public enum PlayerRoomState
    {
        NotPrepareYet,
        Prepared,
    }
}

/// <summary>
/// Defaults apply until filled: coin 10 is the starting balance that SaveUnitByCoin checks and
/// OnPlayerRespawn deducts from.
/// </summary>
public class GvEMemberInfo
{
    public string icon;
    public string name;
    public int playerId;
    public int fightPower;
    public int fireForce;
    public int primaryWeaponId;
    public int secondWeaponId;
    public int primaryStar;
    public int armor;
    public int vipLv = -1;
    public int hp = 1;
    public float moveSpeed = 4f;
    public int coin = 10;

}
