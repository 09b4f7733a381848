/*
 * Holds one activity dungeon entry: its schedule, its award library and its completion count for
 * each difficulty, plus values derived from them. The id constructor seeds completeCountDic with a
 * zero for each difficulty, and RefreshDiffInfo builds levelDic with the same 1-based keys; the
 * view code reads both by difficulty. Configs are looked up lazily and cached in private fields.
 * The time properties turn timeCycle into today's window, and State, CheckFirstWin and GetAward
 * feed the list and difficulty panels.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActDuplicateData
{
    public string sid;
    public string fid;
    private ActDuplicateLibConfig libConfig;
    private ActDuplicateLevelConfig levelConfig;

    public long  showTimeLimit; 
    public string   awardLibId; 
    public int maxCount;       
    public int[] openDayArr;   
    public bool isAbsoluteTime;
    public long beginAbsoluteTime;
    public long endAbsoluteTime;
    public string state;
    public int [][] timeCycle;
    public int advanceTime;
    public string name;
    public string smallDescribe;
    public string bigDescribe;
    public string showRoleId;

    public Dictionary<int,ActDuplicateLevel> levelDic = new Dictionary<int, ActDuplicateLevel>();
    public Dictionary<int,int> completeCountDic = new Dictionary<int, int>();
    public MyList<int> completeDiffList = new MyList<int>();

    public ActDuplicateData()
    {

    }

    /// <summary>
    /// An empty or unknown _fid leaves levelConfig null and the dungeon without difficulties.
    /// </summary>
    public ActDuplicateData(string _fid)
    {
        if(! _fid.IsNullOrEmpty())
            levelConfig = GameConfig.get<ActDuplicateLevelConfig>(_fid);

        fid = _fid;

        completeCountDic.Clear();

        // Keys run from 1 to N, one per entry of levelConditionIdArr; for example, three condition
        // ids give {1:0, 2:0, 3:0}.
        for(int i = 0;levelConfig != null && i < levelConfig.levelConditionIdArr.Length;i++)
        {
            completeCountDic.Add(i+1,0);
        }
    }

    /// <summary>
    /// Total clears across all difficulties; for example, counts {1:2, 2:1, 3:0} give 3.
    /// </summary>
    public int UsedCount
    {
        get{
            int used = 0;
            foreach (var item in completeCountDic)
            {
                used += item.Value;
            }
            return used;
        }
    }

    public bool IsHot
    {
        get{
            return state.Equals("hot");
        }
    }

    public ActDuplicateLevelConfig LevelConfig
    {
        get{
            if(levelConfig == null && ! fid.IsNullOrEmpty())
                levelConfig = GameConfig.get<ActDuplicateLevelConfig>(fid);
            return levelConfig;
        }
    }

    public ActDuplicateLibConfig actDuplicateLibConfig
    {
        get{
            if(libConfig == null && ! awardLibId.IsNullOrEmpty())
                libConfig = GameConfig.get<ActDuplicateLibConfig>(awardLibId);
            return libConfig;
        }
    }
    public void RefreshDiffInfo()
    {
        levelDic.Clear();

        // levelDic is cleared first, so an empty fid leaves no difficulties.
        if(fid.IsNullOrEmpty()) return;

        levelConfig = GameConfig.get<ActDuplicateLevelConfig>(fid);
        // suggestLvArr and openLvArr are read at the same index as levelConditionIdArr, so they
        // must be at least as long.
        for(int i = 0;levelConfig != null && i < levelConfig.levelConditionIdArr.Length;i++)
        {
            ActDuplicateLevel level = new ActDuplicateLevel();

            level.difficulty = i+1;
            level.actid = sid;
            level.awardLibId = awardLibId;
            level.levelConditionId = levelConfig.levelConditionIdArr[i];
            level.suggestLv =  levelConfig.suggestLvArr[i];
            level.openLv = levelConfig.openLvArr[i];
            levelDic.Add(level.difficulty,level);
        }
    }

    /// <summary>
    /// Precedence is hot first, then new when no difficulty has a clear (this includes an empty
    /// dictionary), then clear when every difficulty has one. A partial clear gives an empty
    /// string, which hides the mark in the list; for example, {1:1, 2:0, 3:0} returns empty.
    /// </summary>
    public string State
    {
        get{
            int ff = 0;
            foreach (var item in completeCountDic)
            {
                if(item.Value > 0) ff++;
            }

            if(state == ActDuplicateModel.STATE_HOT) return ActDuplicateModel.STATE_HOT;
            else if(ff == 0) return ActDuplicateModel.STATE_NEW;
            else if( ff == completeCountDic.Count) return ActDuplicateModel.STATE_CLEAR;
            else return string.Empty;
        }
    }

    public string ShowRolePath
    {
        get{
            // Without a showRoleId a fixed default icon path is used.
            if(!showRoleId.IsNullOrEmpty())
                return GameConfig.get<RoleConfig>(showRoleId).iconShow;
            else
                return "RoleIcon/t1101_Show";
        }
    }

    /// <summary>
    /// timeCycle holds [start, end] pairs in seconds from today's midnight, and the first pair
    /// whose end is still ahead gives the start. For example, with pairs [36000,43200] and
    /// [64800,72000] at 14:00, the first pair is skipped and 18:00 is returned. If every end has
    /// passed, midnight is returned.
    /// </summary>
    public System.DateTime BeginTime
    {
        get{
            System.DateTime _now = STime.getNowDateTime();
            System.DateTime _beginTime = new System.DateTime(_now.Year,_now.Month,_now.Day,0,0,0);
            for(int i = 0;i < timeCycle.Length;i++)
            {
                System.DateTime second = _beginTime.AddSeconds(timeCycle[i][1]);
                if(_now < second)
                {
                    _beginTime = _beginTime.AddSeconds(timeCycle[i][0]);
                    break;
                }
            }

            return _beginTime;
        }
    }

    /// <summary>
    /// Same search as BeginTime, but the start is moved earlier by advanceTime seconds; with
    /// advanceTime 600 the BeginTime example gives 17:50.
    /// </summary>
    public System.DateTime AdvanceTime
    {
        get{
            System.DateTime _now = STime.getNowDateTime();
            System.DateTime _beginTime = new System.DateTime(_now.Year,_now.Month,_now.Day,0,0,0);
            for(int i = 0;i < timeCycle.Length;i++)
            {
                System.DateTime second = _beginTime.AddSeconds(timeCycle[i][1]);
                if(_now < second)
                {
                    _beginTime = _beginTime.AddSeconds(timeCycle[i][0] - advanceTime);
                    break;
                }
            }

            return _beginTime;
        }
    }

    /// <summary>
    /// Returns the end of the first pair that is not yet over. When all pairs are over it returns
    /// today's midnight, which lies before now.
    /// </summary>
    public System.DateTime EndTime
    {
        get{
            System.DateTime _now = STime.getNowDateTime();
            System.DateTime _beginTime = new System.DateTime(_now.Year,_now.Month,_now.Day,0,0,0);
            System.DateTime _endTime = _beginTime;
            for(int i = 0;i < timeCycle.Length;i++)
            {
                System.DateTime second = _beginTime.AddSeconds(timeCycle[i][1]);
                if(_now < second)
                {
                    _endTime = second;
                    break;
                }
            }

            return _endTime;
        }
    }

    /// <summary>
    /// True only when this difficulty is not in completeDiffList and the award library has a
    /// non-empty firstAward table.
    /// </summary>
    public bool CheckFirstWin(int difficulty)
    {
        if(!completeDiffList.Contains(difficulty))
            if(actDuplicateLibConfig != null && actDuplicateLibConfig.firstAward != null && actDuplicateLibConfig.firstAward.Length > 0)
                return true;

        return false;
    }

    public MyList<AwardData> GetAward(int difficulty)
    {
        MyList<AwardData> award = new MyList<AwardData>();

        if(actDuplicateLibConfig != null)
        {
            bool isFirst = CheckFirstWin(difficulty);
            string[][] str = null;
            
            if(levelDic.ContainsKey(difficulty))
            {
                // Arrays are indexed from 0 while difficulty starts at 1. str stays null when
                // levelDic lacks the difficulty, and then no award is added.
                str = isFirst? actDuplicateLibConfig.firstAward[difficulty -1]:actDuplicateLibConfig.ordinaryAward[difficulty -1];
            }

            if (str != null)
                for (int i = 0; i < str.Length; i++)
                    award.Add(Utils.FormatCfgAward(str[i]));
        }

        return award;
    }
}
