/*
 * Collects challenge-mode score from combo-kill events raised by TaskManager. Register2Manager
 * subscribes to them. UnRegister unsubscribes and also drops the TotalScoreChangeAction listener;
 * it is called from Clear, StartChallenge and Disable. InitData must run before any combo kill
 * arrives, because OnComboKill looks up the per-level score table it fills. ResetTempInfo clears
 * the per-stage counters, Clear also zeroes the run totals, and each scoring kill reports the
 * buff-scaled total to listeners.
 */
using Ixvovik;
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChallengeBattleDataManager: MonoBehaviour
{
    private static ChallengeBattleDataManager _instance;
    /// <summary>
    /// Resolved through GameRoot on every access; returns null whenever GameRoot.Instance is null.
    /// </summary>
    public static ChallengeBattleDataManager Instance
    {
        get
        {
            if (GameRoot.Instance != null)
            {
                return GameRoot.Instance.challengeBattleDataManager;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Keyed by LeveLScore id. OnComboKill matches it against the victim's ConfigData.level.
    /// </summary>
    private Dictionary<int, LeveLScore> _scoreConfig = new Dictionary<int, LeveLScore>();
    
    
    /// <summary>
    /// UnRegister sets this to null, so any subscriber must add itself again after each UnRegister.
    /// </summary>
    public Action<int> TotalScoreChangeAction;

    /// 总分数
    private int totalScore;
    /// 本关分数
    private int curStageScore;
    /// 本关最后连击数
    private int curComboCount;
    /// 本关爆头数
    private int curHeadshotCount;
    /// 总击杀数
    private int totalKillCount;
    /// 总爆头数
    private int totalHeadshotCount;
    /// 本关击杀连击部分得分
    private int curComboScore;
    /// 本关爆头数部分得分
    private int curHeadshotScore;
    /// 当前复活过的次数
    private int rebornTimes = 0;
    
    public int TotalScore
    {
        get
        {
            // The raw total is scaled by the buff factor and rounded half up by adding 0.5 before
            // truncation. For example, 999 × 1.1 = 1098.9, plus 0.5 gives 1099.4, which becomes
            // 1099.
            return (int)(totalScore * PVEGameManager.Instance.scoreFactorOfBuff + 0.5f);
        }
    }

    public int StageScore
    {
        get
        {
            return curStageScore;
        }
    }

    public int CurHeadCount
    {
        get
        {
            return curHeadshotCount;
        }
    }

    public int CurComboCount
    {
        get
        {
            return curComboCount;
        }
    }

    public int RebornTimes
    {
        get
        {
            return rebornTimes;
        }
    }

    public int TotalKillCount
    {
        get
        {
            return totalKillCount;
        }
    }

    public int TotalHeadShotCount
    {
        get
        {
            return totalHeadshotCount;
        }
    }

    public int StageHeadShotScore
    {
        get
        {
            return curHeadshotScore;
        }
    }

    public int StageComboScore
    {
        get
        {
            return curComboScore;
        }
    }

    //清空数据
    public void Clear()
    {
        totalScore = 0;
        totalKillCount = 0;
        totalHeadshotCount = 0;
        rebornTimes = 0;
        ResetTempInfo();
        UnRegister();
    }

    //重置临时数据
    public void ResetTempInfo()
    {
        curStageScore = 0;
        totalKillCount = 0;
        curComboCount = 0;
        curHeadshotCount = 0;
        curComboScore = 0;
        curHeadshotScore = 0;
    }

    private void InitScoreConfig()
    {
        // Cleared first so InitData can be called again; Dictionary.Add throws if the table itself
        // holds two rows with the same id.
        _scoreConfig.Clear();
        List<LeveLScore> scoreConfigs = DAO<LeveLScore>.GetAllInfos("LeveLScore");
        for(int i = 0; i < scoreConfigs.Count; ++i)
        {
            LeveLScore r = scoreConfigs[i];
            _scoreConfig.Add(r.id, scoreConfigs[i]);
            r = null;
        }
    }

    //初始化数据
    public void Init()
    {
        
    }

    public void InitData()
    {
        InitScoreConfig();
    }

    //开始挑战
    public void StartChallenge()
    {
        UnRegister();
    }

    //清除每关数据
    public void ClearLastStageData()
    {
        ResetTempInfo();
    }

    //意外退出等其他情况停止收集数据，用于选关界面查看玩家数据等场景
    public void Disable()
    {
        UnRegister();
    }

    public void Register2Manager()
    {
        // Each call adds another subscription, so calling this twice without UnRegister would
        // score every kill twice; each -= removes only one subscription.
        TaskManager.Instance.onKill += OnKillEnemy;
        TaskManager.Instance.onComboKill += this.OnComboKill;
    }

    //停止收集数据
    public void UnRegister()
    {
        TaskManager.Instance.onKill -= OnKillEnemy;
        TaskManager.Instance.onComboKill -= this.OnComboKill;
        TotalScoreChangeAction = null;
    }
    
    public void OnKillEnemy(TaskEventData eventData)
    {
        
        
        
    }

    public void OnComboKill(TaskEventData eventData)
    {
        // Only combo events whose killer is driven by an AIPlayer or a LansquenetAgent score; a
        // victim that is not a Pawn scores nothing.
        if (eventData is TaskEventComboData)
        {
            TaskEventComboData e = eventData as TaskEventComboData;
            if ((e.killer._aiAgent is AIPlayer || e.killer._aiAgent is LansquenetAgent))
            {
                Pawn victim = e.victim as Pawn;
                if (victim != null)
                {
                    /// 连击
                    if (e.comboLevel > curComboCount)
                    {
                        // Keeps the highest combo level seen since the last reset, not the most
                        // recent one.
                        curComboCount = e.comboLevel;
                    }
                    float scoreFactor = victim.ConfigData.rewardScoreFactor;
                    // The indexer throws KeyNotFoundException if the victim's level has no row in
                    // the score table.
                    LeveLScore levelScoreConfig = _scoreConfig[victim.ConfigData.level];
                    float killScore = levelScoreConfig.fKilledScore * scoreFactor;
                    float headShotScore = 0;
                    float comboScore = 0;
                    // Headshot and combo bonuses exclude each other: a headshot kill gets the
                    // headshot bonus and no combo bonus.
                    if (e.isHeadShot)
                    {
                        headShotScore = levelScoreConfig.fShootHeadScore * scoreFactor;
                        curHeadshotCount++;
                        totalHeadshotCount++;
                    }
                    else
                    {
                        // The combo level is capped at 11, which gives at most 10 combo multiples.
                        // For example, level 3 with fMultiKilledScore 10 and factor 1.5 gives
                        // (3−1)×10×1.5 = 30, and level 1 adds nothing.
                        int comboLevelClampInBattle = Mathf.Clamp(e.comboLevel, 0, 11);
                        comboScore = (comboLevelClampInBattle - 1) * levelScoreConfig.fMultiKilledScore * scoreFactor;
                    }
                    totalKillCount++;
                    // The stage score and the total add the truncated sum of all parts, while each
                    // part is truncated on its own. So kill 10.6 plus combo 0.6 adds 11 to the
                    // stage score but 0 to curComboScore.
                    curStageScore += (int)(killScore + headShotScore + comboScore);
                    curHeadshotScore += (int)headShotScore;
                    curComboScore += (int)comboScore;
                    totalScore += (int)(killScore + headShotScore + comboScore);
                    // Runs after the totals are updated, so listeners receive the new TotalScore.
                    OnTotalScoreChange();
                }
            }
        } 
    }

    private void OnTotalScoreChange()
    {
        if (TotalScoreChangeAction != null)
        {
            TotalScoreChangeAction(this.TotalScore);
        }
        EventDispatcher.SendEvent(DataEventDef.Data_Challenge_TotalScore_Changed, new object[1]
            {
                this.TotalScore
            });
    }
    
    /// <summary>
    /// Counts revivals; only Clear sets it back to zero.
    /// </summary>
    public void OnReborn()
    {
        rebornTimes++;
    }
}
