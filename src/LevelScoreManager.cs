/*
 * Tracks scoring stats for one stage and turns them into a final score. Init loads the stage's
 * score settings by id and subscribes four static trackers to TaskManager events. Each tracker
 * resets on game start and then counts enemy kills, enemy headshots, enemy gem kills or the
 * player's combo chains. Static properties expose the counts and a combo string for the server.
 * TotalScore adds the base, headshot, combo, time and task scores and scales the sum by the buff
 * score factor. Read the score properties only after Init, because most of them use the loaded
 * stage data.
 */
using Ixvovik;
using System.Collections.Generic;
using UnityEngine;

public class LevelScoreManager
{
    private static StageLevel stageLevel;

    public static void Init(int levelID)
    {
        LevelScoreManager.stageLevel = DAO<StageLevel>.GetById(levelID);
        // Every tracker is unregistered before it registers again, so a second Init does not
        // subscribe the same handlers twice; removing a handler that is not subscribed has no
        // effect.
        LevelScoreManager.comboKill.UnRegister();
        LevelScoreManager.headShoot.UnRegister();
        LevelScoreManager.killcount.UnRegister();
        LevelScoreManager.gemkill.UnRegister();

        LevelScoreManager.killcount.Register2Manager();
        LevelScoreManager.comboKill.Register2Manager();
        LevelScoreManager.headShoot.Register2Manager();
        LevelScoreManager.gemkill.Register2Manager();
    }

    public static void Disable()
    {
        // The kill counter is not unregistered here, so it stays subscribed until the next Init
        // removes and re-adds it.
        comboKill.UnRegister();
        headShoot.UnRegister();
        gemkill.UnRegister();
    }


    /// <summary>
    /// The trackers are created once as static fields, so their counts persist across levels until
    /// a game-start event resets them.
    /// </summary>
    static LevelScoreManager.ComboKill comboKill = new LevelScoreManager.ComboKill();
    static LevelScoreManager.HeadShoot headShoot = new LevelScoreManager.HeadShoot();
    static LevelScoreManager.Gemkill gemkill = new LevelScoreManager.Gemkill();
    static LevelScoreManager.KillCount killcount = new LevelScoreManager.KillCount();                           
    

    /// <summary>
    /// Stores the length of each finished player combo chain in combos and keeps the highest level
    /// seen in maxCombo.
    /// </summary>
    private class ComboKill
    {
        public List<int> combos = new List<int>();
        public int maxCombo;
        public int currentCombo;

        public void Register2Manager()
        {
            TaskManager.Instance.onGameStart += this.OnGameStart;
            TaskManager.Instance.onComboKill += this.OnComboKill;
            TaskManager.Instance.onGameEnd += this.OnGameEnd;
        }

        public void UnRegister()
        {
            TaskManager.Instance.onGameStart -= this.OnGameStart;
            TaskManager.Instance.onComboKill -= this.OnComboKill;
            TaskManager.Instance.onGameEnd -= this.OnGameEnd;
        }

        public void OnGameStart(TaskEventData eventData)
        {
            combos.Clear();
            maxCombo = 0;
            currentCombo = 0;
        }

        public void OnGameEnd(TaskEventData eventData)
        {
            // The chain still running at game end is stored too, so the last combo counts for the
            // score.
            if (currentCombo > 0)
            {
                combos.Add(currentCombo);
            }
        }

        public void OnComboKill(TaskEventData eventData)
        {
            if (eventData is TaskEventComboData)
            {
                TaskEventComboData data = (TaskEventComboData)eventData;
                // Only combos whose killer's AI agent is an AIPlayer are recorded.
                if(data.killer._aiAgent is AIPlayer)
                {
                    // Level 1 starts a new chain, and the previous chain, if any, is stored first.
                    // With levels 1,2,3,1,2 the value 3 is stored when the second chain starts.
                    // Game end then stores the trailing 2, giving combos [3,2].
                    if (data.comboLevel == 1)
                    {
                        if(currentCombo > 0)
                        {
                            combos.Add(currentCombo);
                        }
                        currentCombo = 1;
                    }
                    else if (data.comboLevel > 1)
                    {
                        currentCombo = data.comboLevel;
                    }
                    if (currentCombo > maxCombo)
                        maxCombo = currentCombo;
                }
            }
        }
    }

    private class HeadShoot
    {
        public int currentCount = 0;

        public HeadShoot()
        {

        }

        public void Register2Manager()
        {
            TaskManager.Instance.onGameStart += this.OnGameStart;
            TaskManager.Instance.onHeadshoot += this.OnHeadShoot;
        }

        public void UnRegister()
        {
            TaskManager.Instance.onGameStart -= this.OnGameStart;
            TaskManager.Instance.onHeadshoot -= this.OnHeadShoot;
        }

        public void OnGameStart(TaskEventData eventData)
        {
            currentCount = 0;
        }

        public void OnHeadShoot(TaskEventData eventData)
        {
            // Only victims that are ActionControllers whose agent is in the Enemy group are
            // counted; any other victim is ignored.
            if(eventData.victim is ActionController)
            {
                ActionController controller = eventData.victim as ActionController;
                if (controller._aiAgent._groupId == GROUP_ID.Enemy)
                {
                    currentCount ++;
                }
            }
        }
    }

    private class Gemkill
    {
        public int currentCount = 0;

        public Gemkill()
        {
        }

        public void Register2Manager()
        {
            TaskManager.Instance.onGameStart += this.OnGameStart;
            TaskManager.Instance.onGemkill += this.OnGemkill;
        }

        public void UnRegister()
        {
            TaskManager.Instance.onGameStart -= this.OnGameStart;
            TaskManager.Instance.onGemkill -= this.OnGemkill;
        }

        public void OnGameStart(TaskEventData eventData)
        {
            currentCount = 0;
        }

        public void OnGemkill(TaskEventData eventData)
        {
            // Uses the same enemy-only filter as the headshot tracker, applied to gem-kill events.
            if (eventData.victim is ActionController)
            {
                ActionController controller = eventData.victim as ActionController;
                if (controller._aiAgent._groupId == GROUP_ID.Enemy)
                {
                    currentCount++;
                }
            }
        }
    }

    private class KillCount
    {
        public int currentKillCount = 0;

        public void Register2Manager()
        {
            TaskManager.Instance.onGameStart += this.OnGameStart;
            TaskManager.Instance.onKill += this.OnEnemykill;
        }

        public void UnRegister()
        {
            TaskManager.Instance.onGameStart -= this.OnGameStart;
            TaskManager.Instance.onKill -= this.OnEnemykill;
        }

        public void OnGameStart(TaskEventData eventData)
        {
            currentKillCount = 0;
        }

        public void OnEnemykill(TaskEventData eventData)
        {
            // Counts enemy victims of every kill event since the last game start.
            if (eventData.victim is ActionController)
            {
                ActionController controller = eventData.victim as ActionController;
                if (controller._aiAgent._groupId == GROUP_ID.Enemy)
                {
                    currentKillCount++;
                }
            }
        }
    }

    public static int HeadShootCount
    {
        get
        {
           return LevelScoreManager.headShoot.currentCount;
        }
    }

    public static int killNum
    {
        get
        {
            return LevelScoreManager.killcount.currentKillCount;
        }
    }

    public static string CombosCountStringForSrv
    {
        get
        {
            // Joins the stored combo lengths with commas, so [3,2] gives "3,2". With no stored
            // chain the result is "0" rather than an empty string.
            string comboString = string.Empty;
            for (int i = 0; i < LevelScoreManager.comboKill.combos.Count; ++i )
            {
                if (comboString == string.Empty)
                {
                    comboString = string.Empty + LevelScoreManager.comboKill.combos[i];
                }
                else
                {
                    comboString = comboString + "," + LevelScoreManager.comboKill.combos[i];
                }  
            }

            if (comboString == string.Empty)
            {
                comboString = "0";
            }

            return comboString;
        }
    }

    public static string GemKillStringForSrv
    {
        get
        {
            return LevelScoreManager.gemkill.currentCount.ToString();
        }
    }

    private static int ComboScore
    {
        get
        {
            int score = 0;
            for (int i = 0; i < LevelScoreManager.comboKill.combos.Count; ++i)
            {
                // Each stored chain earns a fixed bonus plus its length times the per-kill combo
                // score. With score_base_mk 10 and score_mk 5, chains [3,2] give 25 + 20 = 45.
                score += stageLevel.score_base_mk + LevelScoreManager.comboKill.combos[i] * stageLevel.score_mk;
            }

            return score;
        }
    }

    private static int HeadShootScore
    {
        get
        {
            // Each enemy headshot since game start is worth score_hs.
            return stageLevel.score_hs * LevelScoreManager.headShoot.currentCount;
        }
    }

    private static int TimeScore
    {
        get
        {
            // Game time is clamped into the stage's time window before scoring.
            float gameTime = Mathf.Clamp(PVELevelManager.Instance.GameTime, (float)stageLevel.time_min, (float)stageLevel.time_max);
           
            // At or under time_min the full score_time is earned, at or over time_max none. In
            // between it falls linearly: with time_min 60, time_max 180, score_time 1200 and a
            // time of 90, the score is 1200 * 90 / 120 = 900. When time_min equals time_max, the
            // first check returns before the division is reached.
            if(gameTime == stageLevel.time_min)
            {
                return stageLevel.score_time;
            }

            if(gameTime == stageLevel.time_max)
            {
                return 0;
            }

            return (int)(stageLevel.score_time * (stageLevel.time_max - gameTime) / (stageLevel.time_max - stageLevel.time_min));
        }
    }

    private static int TaskScore
    {
        get
        {
            // Adds the Score of every completed task in the current stage's task list; incomplete
            // tasks add nothing.
            List<Task> tasks = TaskManager.CurrentStageTaskList;
            int score = 0;
            for (int i = 0; i < tasks.Count; ++i)
            {
                if(tasks[i].IsComplete)
                {
                    score += tasks[i].Score;
                }
            }

            return score;
        }
    }

    private static int BaseScore
    {
        get
        {
            return stageLevel.score_base;
        }
    }


    public static int TotalScore
    {
        get
        {
            // The five parts are summed, multiplied by the buff score factor and truncated, so a
            // sum of 2000 with factor 1.5 gives 3000.
            return (int)((LevelScoreManager.BaseScore + LevelScoreManager.HeadShootScore + LevelScoreManager.ComboScore + LevelScoreManager.TimeScore + LevelScoreManager.TaskScore) * PVEGameManager.Instance.scoreFactorOfBuff);
        }
    }
}
