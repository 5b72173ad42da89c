/*
 * Singleton that keeps the local registry of GVE bots keyed by unit id and applies networked unit
 * events to them. OnBotBroadcast routes each broadcast by type to a handler that either spawns a
 * bot through the registered task level, forwards the message to the bot's gveActionReceiver, or
 * kills and unregisters it. Outgoing spawn and death notices go through the sender passed to Init,
 * and the Send methods return early while no sender is set. RegisterBot adds each controller to
 * both localBots and botsList.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using Ixvovik.Protocol;

public class GVEBotManager
{
    private static GVEBotManager instance;

    private GVEActionSender sender;
    private GVETaskLevel taskLevel;

    //保存本地bot
    private Dictionary<int, ActionController> localBots = new Dictionary<int, ActionController>();
    /// <summary>
    /// Holds the same controllers as localBots in registration order, for code that walks bots by
    /// index.
    /// </summary>
    public List<ActionController> botsList = new List<ActionController>();

    public GVEBotManager()
    {
    }

    /// <summary>
    /// Created on first access and reused afterwards; the public constructor can still create
    /// separate instances.
    /// </summary>
    public static GVEBotManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GVEBotManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Counts registry entries, not bots whose IsAlived is true.
    /// </summary>
    public int AliveBots
    {
        get { return localBots.Count; }
    }

    public void Init(GVEActionSender asender)
    {
        sender = asender;
    }

    /// <summary>
    /// After this, Send calls do nothing until Init runs again, and OnBotSpawn needs
    /// RegisterGVETaskLevel again before it can spawn.
    /// </summary>
    public void Clear()
    {
        localBots.Clear();
        botsList.Clear();
        taskLevel = null;
        sender = null;
    }

    public void RegisterGVETaskLevel(GVETaskLevel level)
    {
        taskLevel = level;
    }

    /// <summary>
    /// Each handler casts msg.data with as to its own message type; unknown types are only logged.
    /// </summary>
    public void OnBotBroadcast(BroadcastData msg)
    {
        switch ((BroadcastDataType)msg.dtype)
        {
            case BroadcastDataType.GVE_Unit_Spawn:
                OnBotSpawn(msg.data);
                break;
            case BroadcastDataType.GVE_Unit_MovePath:
                OnBotMovePath(msg.data);
                break;
            case BroadcastDataType.GVE_Unit_MovePos:
                OnBotMovePos(msg.data);
                break;
            case BroadcastDataType.GVE_Unit_Idle:
                OnBotIdle(msg.data);
                break;
            case BroadcastDataType.GVE_Unit_RotateToTarget:
                OnBotRotate(msg.data);
                break;
            case BroadcastDataType.GVE_Unit_UseSkill:
                OnUseSkill(msg.data);
                break;
            case BroadcastDataType.GVE_Unit_HealthSync:
                OnHealthSync(msg.data);
                break;
            case BroadcastDataType.GVE_Unit_Dead:
                OnUnitDead(msg.data);
                break;
            case BroadcastDataType.GVE_Unit_AllDead:
                OnUnitAllDead(msg.data);
                break;
            default:
                Ixvovik.Log.D("[GveBotManager] recieve unhandle msg with type {0}", msg.dtype);
                break;
        }
    }

    public ActionController GetBotByUnitId(int unitId)
    {
        var ac = FindBotByUnitId(unitId);
        return ac;
    }

    public void RegisterBot(int unitId, ActionController ac)
    {
        // Dictionary.Add throws on a duplicate unitId; OnBotSpawn checks ContainsKey first, and
        // other callers must not register an id twice.
        localBots.Add(unitId, ac);
        botsList.Add(ac);
    }

    public void KillAllBotsForDebug()
    {
        // Keys are copied first, so the loop that calls killSelf is not enumerating the dictionary
        // itself.
        List<int> ids = new List<int>();
        foreach (int id in localBots.Keys)
        {
            ids.Add(id);
        }
        foreach (int id in ids)
        {
            localBots[id].killSelf();
        }
        localBots.Clear();
    }

    public void KillOneBotForDebug(int id)
    {
        if (localBots.ContainsKey(id))
        {
            botsList.Remove(localBots[id]);
            localBots.Remove(id);
        }
    }

    public void OnHostSwitchToMe()
    {
        // Walks backward because SendUnitDead removes the bot from botsList; removing index i and
        // then moving to i-1 leaves the unvisited lower indices unshifted.
        for (int i = botsList.Count - 1; i >= 0; i--)
        {
            if (!botsList[i].IsAlived)
            {
                SendUnitDead(botsList[i].ConfigData.unitId);
            }
        }
    }

    private void OnUnitDead(object data)
    {
        var mq = data as GVEUnitDead;
        // Unknown ids return early, so a second dead message for the same unit does nothing.
        var ac = FindBotByUnitId(mq.unitId);
        if (ac == null)
        {
            return;
        }

        ac.killSelf();
        localBots.Remove(mq.unitId);
        botsList.Remove(ac);
    }

    private void OnUnitAllDead(object data)
    {
        var mq = data as GVEUnitAllDead;
        // Kills every listed bot and empties both registries before moving GVEManager to
        // EnemyAllDead and loading the next scene; the payload is not read.
        for (int i = 0; i < botsList.Count; i++)
        {
            botsList[i].killSelf();

        }
        botsList.Clear();
        localBots.Clear();
        GVEManager.Instance.ChangeState(GVEState.EnemyAllDead);
        GVEManager.Instance.LoadNextCoopScene();
    }

    private void OnHealthSync(object data)
    {

    }

    private void OnUseSkill(object data)
    {
        var mq = data as GVEUnitUseSkill;
        // Messages for units not registered locally are dropped, as in the rotate, move and idle
        // handlers.
        var bot = FindBotByUnitId(mq.unitId);
        if (bot == null)
        {
            return;
        }
        bot.gveActionReceiver.OnUseSkill(mq);

    }

    private void OnBotRotate(object data)
    {
        var mq = data as GVEUnitRotateToTarget;
        var bot = FindBotByUnitId(mq.unitId);
        if (bot == null)
        {
            return;
        }
        bot.gveActionReceiver.OnRotateToTarget(mq);
    }

    private void OnBotSpawn(object data)
    {
        var mq = data as GVEUnitSpawn;
        // A repeated spawn message for a known unitId is skipped, so it creates no second object
        // and never reaches the duplicate Add in RegisterBot.
        if (localBots.ContainsKey(mq.unitId))
        {
            return;
        }

        GameObject botObj = taskLevel.Spawn(mq.waveIndex, mq.unitIndex);

        // A null from taskLevel.Spawn registers nothing.
        if (botObj != null)
        {
            RegisterBot(mq.unitId, botObj.GetComponent<ActionController>());
        }
    }

    private void OnBotMovePath(object data)
    {
        var mq = data as GVEUnitMovePath;
        var bot = FindBotByUnitId(mq.unitId);
        if (bot == null)
        {
            return;
        }
        bot.gveActionReceiver.OnMovePath(mq);
    }

    private void OnBotMovePos(object data)
    {
        var mq = data as GVEUnitMovePos;
        var bot = FindBotByUnitId(mq.unitId);
        if (bot == null)
        {
            return;
        }
        bot.gveActionReceiver.OnMovePos(mq);
    }
        
    private void OnBotIdle(object data)
    {
        var mq = data as GVEUnitIdle;
        var bot = FindBotByUnitId(mq.unitId);
        if (bot == null)
        {
            return;
        }
        bot.gveActionReceiver.OnIdle(mq);
    }

    /// <summary>
    /// Returns null for an unknown id, where the dictionary indexer would throw.
    /// </summary>
    private ActionController FindBotByUnitId(int unitId)
    {
        ActionController bot = null;
        if (localBots.ContainsKey(unitId))
        {
            bot = localBots[unitId];
        }
        return bot;
    }

    public void SendUnitSpawn(int id, int waveIndex, int spawnIndex)
    {
        if (sender == null)
        {
            return;
        }
        sender.SendSpawn(id, waveIndex, spawnIndex);
    }

    public void SendUnitDead(int id)
    {
        if (sender == null)
        {
            return;
        }
        // The bot leaves both registries before the notice is sent, so later broadcasts for this
        // id find nothing locally.
        var bot = FindBotByUnitId(id);
        if (bot != null)
            botsList.Remove(bot);
        localBots.Remove(id);
        sender.SendDead(id);
    }

    /// <summary>
    /// Only forwards the notice and leaves the registries untouched; OnUnitAllDead is what empties
    /// them.
    /// </summary>
    public void SendUnitAllDead()
    {
        if (sender == null)
        {
            return;
        }
        sender.SendUnitAllDead();
    }
}
