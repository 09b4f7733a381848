/*
 * Model for the puzzle activity, reached through inst, which looks it up via Facade. It holds
 * activity timing, stage progress, play counts, the board's cell data and claimed rewards.
 * GetStage derives the game stage from these: Finish when IsGameFinish holds, Underway when
 * isBeginGame holds, otherwise Begin. CheckRedPoint combines the open window, claimable rewards
 * and the unfinished game into one flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleModel : BaseModel
{
    public static PuzzleModel inst
    {
        get
        {
            return Facade.getModuleModel<PuzzleController, PuzzleModel>();
        }
    }

    //游戏数据
    public ActivityData AData;

    //列表拥有多少个游戏关卡
    public int stageMaxCount;
    //关卡索引  目前进行到多少关
    public int stageIndex;
    //已领取奖励索引列表
    public List<int> getGiftList = new List<int>();
    private int _stageSid;
    public int gameStart;

    private int _UseGameCount = 0;
    private int _GetMaxGameCount;
    //游戏数据列表
    public List<PuzzleCellData> puzzleCellData = new List<PuzzleCellData>();

    //奖励列表
    public List<PuzzleAwardData> progressAwards;
    //最大数量数
    public int maxCellCount = 12;

    //最大关卡数目
    public int maxPassLevelCount = 0;

    public PuzzleModel()
    {
        progressAwards = new List<PuzzleAwardData>();
    }

    public bool CheckRedPoint()
    {
        if (IsInOpen)
        {
            // Inside the open window, the red point shows for any claimable reward or while the
            // game is not finished.
            if (CheckAwardRedPoint() || !IsGameFinish) return true;
        }
        return false;
    }

    public bool isUsePuzzleGuide
    {
        get
        {
            // The guide flag is stored per user id; any nonzero value counts as used.
            var idx = PlayerPrefs.GetInt(getUsePuzzleKey, 0);
            if (idx == 0)
            {
                return false;
            }
            return true;
        }
        set
        {
            if (value)
            {
                // Only true is written, so setting false leaves a stored flag in place.
                PlayerPrefs.SetInt(getUsePuzzleKey, 1);
            }
        }
    }

    private string getUsePuzzleKey
    {
        get
        {
            return "PuzzleGuideKey_" + UserInfoModel.inst.Uid;
        }
    }

    public long StartTime
    {
        get
        {
            // Start is offset by getTime and End by operationTime. CloseTime takes the later of
            // End and Start plus getResultTime: startTime 1000, getTime 100, operationTime 500 and
            // getResultTime 300 give 1100, 1500 and max(1500, 1400) = 1500.
            return AData.startTime + AData.getTime;
        }
    }

    public long EndTime
    {
        get
        {
            return AData.startTime + AData.operationTime;
        }
    }

    public long CloseTime
    {
        get
        {
            var close = StartTime + AData.getResultTime;
            return EndTime > close ? EndTime : close;
        }
    }

    public bool IsInOpen
    {
        get
        {
            if (AData != null)
            {
                bool isOpen = false;
                var nowTime = STime.getNowUnixTime();
                // The window includes both the start and close instants.
                if (nowTime >= StartTime && nowTime <= CloseTime)
                    isOpen = true;
                return isOpen;
            }
            else
                return false;
        }
    }


    public string TransformTimeDHMS(long time)
    {
        // Splits seconds into parts; 90061 gives 1 day, 1 hour, 1 minute and 1 second.
        int day = (int)(time / 86400);
        int leftHour = (int)(time % 86400 / 3600);
        int leftMin = (int)(time % 86400 % 3600 / 60);
        int leftSec = (int)(time % 86400 % 3600 % 60);
        return "[FFF5B2]" + Lang.get("Puzzle_timeStyle") + "[-]" + "[FFC548]" + Lang.get("Puzzle_timeStyle01", day.ToString(), leftHour.ToString(), leftMin.ToString(), leftSec.ToString()) + "[-]";
    }

    public int stageSid
    {
        get
        {
            return _stageSid;
        }
        set
        {
            _stageSid = value;
        }
    }

    public GameStageType GetStage
    {
        get
        {
            if (IsGameFinish)
            {
                return GameStageType.GST_Finish;
            }
            else
            {
                if (isBeginGame)
                {
                    return GameStageType.GST_Underway;
                }
                else
                {
                    return GameStageType.GST_Begin;
                }
            }
        }
    }

    public bool isBeginGame
    {
        get
        {
            // The game counts as not started only when gameStart is 0 on stage 1.
            if (gameStart == 0 && stageIndex == 1) return false;
            return true;
        }
    }

    public bool IsGameFinish
    {
        get
        {
            // Finished needs all three conditions: no plays left, the last stage reached, and the
            // board solved.
            if (GetGameCount == 0 && stageIndex == stageMaxCount && IsFinish) return true;
            return false;
        }
    }

    public int UseGameCount
    {
        get
        {
            return _UseGameCount;
        }
        set
        {
            _UseGameCount = value;
        }
    }

    public int GetMaxGameCount
    {
        get
        {
            return _GetMaxGameCount;
        }
        set
        {
            _GetMaxGameCount = value;
        }
    }

    public int GetGameCount
    {
        get
        {
            // Remaining plays are the maximum minus those used.
            return GetMaxGameCount - UseGameCount;
        }
    }

    public bool CheckAwardRedPoint()
    {
        for (int i = 0; i < progressAwards.Count;i++ )
        {
            // A reward can be claimed once maxPassLevelCount reaches its numeric sid and it is not
            // yet in getGiftList.
            if (maxPassLevelCount >= progressAwards[i].sid.ToInt() && !progressAwards[i].isGet) return true;
        }
        return false;
    }

    public bool IsFinish
    {
        get
        {
            //拼图是正确的
            for (int i = 0; i < maxCellCount; i++)
            {
                // The board is solved when slot i holds piece i+1 for every slot; puzzleCellData
                // needs at least maxCellCount entries.
                if (inst.puzzleCellData[i].index != i + 1)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public string cellName(int index)
    {
        PuzzleConfig config = GameConfig.get<PuzzleConfig>(stageSid.ToString());
        // The piece index is 1-based, so piece 1 maps to cellNames[0] of the config for the
        // current stageSid.
        return config.cellNames[index - 1];
    }

    public enum GameStageType
    {
        GST_Begin = 0,          // 开始状态   
        GST_Underway,           // 游戏中
        GST_Finish,             // 完成状态
    }
}

public class PuzzleAwardData
{
    public string sid;
    public List<AwardData> awards;
    public PuzzleAwardData()
    {
        sid = string.Empty;
        awards = new List<AwardData>();
    }
    public bool isGet
    {
        get
        {
            // A tier counts as claimed when its numeric sid appears anywhere in getGiftList, found
            // by a linear scan on each access.
            for (int i = 0; i < PuzzleModel.inst.getGiftList.Count; i++)
            {
                if (PuzzleModel.inst.getGiftList[i] == sid.ToInt())
                {
                    return true;
                }
            }
            return false;
        }
    }
}

public class PuzzleCellData
{
    public int index;
    public PuzzleCellData() { }
}
