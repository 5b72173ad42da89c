/*
 * Wraps one stage's stored result together with that stage's LevelResult config rows and derives
 * its win state, star count and a three-slot star history from them. Init must run first, since it
 * loads the config rows and builds the history that the other members read.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;

public class StageResult
{
    private List<LevelResult> _levelResultCfgList;
    private List<int> _historyResult;
    public StageResultSrvData srvData { get; private set; }
    public void Init(StageResultSrvData srvData)
    {
        _historyResult = new List<int>();
        this.srvData = srvData;
        // Rows are loaded ordered by id, so history slot i follows the i-th LevelResult row for
        // this stage.
        _levelResultCfgList = Ixvovik.DAO<Ixvovik.LevelResult>.GetInfosWithSql(string.Format("select * from LevelResult where level_id = {0} order by id", srvData.id));
        RefreshHistoryResult();
    }
    public List<int> GetHistoryResult()
    {
        return _historyResult;
    }

    public int GetStarCount()
    {
        return CalcStarCount(srvData);
    }
    public int GetStageLeveId()
    {
        return srvData.id;
    }
    public bool IsStageWin()
    {
        return srvData.status == 1;
    }


    public void UpdateData(StageResultSrvData srvData)
    {
        // New data replaces the stored data only when it has at least as many stars; fewer stars
        // are ignored.
        if (GetStarCount() > CalcStarCount(srvData))
        {
            return;
        }
        this.srvData = srvData;

        RefreshHistoryResult();
    }

    void RefreshHistoryResult()
    {
        _historyResult.Clear();
        if (srvData.status == 1)
        {
            // A won stage needs at least three LevelResult rows, each with an entry in stars under
            // its id string.
            for (int i = 0; i < 3; i++)
            {
                _historyResult.Add(srvData.stars[_levelResultCfgList[i].id.ToString()]);

            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                _historyResult.Add(0);
            }
        }
    }

    int CalcStarCount(StageResultSrvData result)
    {
        int starNum = 0;
        // Only won stages count stars, and only entries equal to 1 add to the total.
        if (result.status == 1)
        {
            foreach (KeyValuePair<string, int> pair in result.stars)
            {
                if (pair.Value == 1)
                    starNum++;
            }
        }
        return starNum;
    }
}
