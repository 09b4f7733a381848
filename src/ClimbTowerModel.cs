/*
 * Holds the player's climb-tower progress and counters, and derives the current floor and level
 * configs from PlayModeSid and the two indexes. The config properties chain their lookups, so
 * PlayModeSid must name a valid mode before any of them is read. CurLevelPass advances the level
 * and then the floor. ConsumeFightCount charges one global attempt plus one per hero. IsVisible
 * gates the feature on the function unlock and the event window.
 */
using System.Collections.Generic;

public class ClimbTowerModel : BaseModel, IIconTips
{
    public string PlayModeSid; //当前玩法Sid
    public long BeginTime;     //爬塔活动开启时间
    public long EndTime;       //爬塔活动结束时间
    public int CurFloorIndex;  //当前层索引
    public int CurLevelIndex;  //当前关卡索引
    public int FightCount;                            //全局挑战次数
    public int FightMaxCount;                         //所有玩法全局挑战次数上限
    public bool IsAllPass;                            //玩法是否已经全部通关
    public int ResetCount;                         //全局重置次数
    public int ResetMaxCount;                      //全局重置次数上限
    public Dictionary<string, int> RoleFightCountDic;//子玩法中武将挑战的次数
    public int RoleFightMaxCount;                     //子玩法中武将挑战次数上限

    public static ClimbTowerModel Inst
    {
        get
        {
            return Facade.getModuleModel<ClimbTowerController, ClimbTowerModel>();
        }
    }

    /// <summary>
    /// 当前玩法类型配置
    /// </summary>
    public ClimbTowerModeCfg CurPlayModeDB
    {
        get
        {
            return GameConfig.get<ClimbTowerModeCfg>(PlayModeSid);
        }
    }

    /// <summary>
    /// 当前层Sid
    /// </summary>
    public string CurFloorSid
    {
        get
        {
            string[] floors = GameConfig.get<ClimbTowerModeCfg>(PlayModeSid).Floors;
            // After the final floor CurFloorIndex can equal the floor count, so the last floor is
            // returned instead of indexing past the end.
            if (CurFloorIndex < floors.Length)
                return floors[CurFloorIndex];
            else
                return floors[floors.Length - 1];//已通关显示最后一个玩法的层数据
        }
    }

    /// <summary>
    /// 当前层的配置
    /// </summary>
    public ClimbTowerFloorCfg CurFloorDB
    {
        get
        {
            return GameConfig.get<ClimbTowerFloorCfg>(CurFloorSid);
        }
    }

    /// <summary>
    /// 当前关卡的配置
    /// </summary>
    public LevelConfig CurLevelDB
    {
        get
        {
            return GameConfig.get<LevelConfig>(CurFloorDB.Levels[CurLevelIndex]);
        }
    }

    /// <summary>
    /// 获取武将当前玩法已参与战斗次数
    /// </summary>
    /// <param name="sid">武将标识</param>
    /// <returns>已参与战斗次数</returns>
    public int GetRoleFightCount(string sid)
    {
        int count = 0;
        // An unknown sid leaves count at 0.
        RoleFightCountDic.TryGetValue(sid, out count);
        return count;
    }

    /// <summary>
    /// 获取武将当前玩法剩余挑战次数
    /// </summary>
    /// <param name="sid">武将标识</param>
    /// <returns>剩余挑战次数</returns>
    public int GetRoleRemainingFightCount(string sid)
    {
        // Clamped at zero; for example, a maximum of 3 with 5 fights recorded gives 0, not -2.
        return FMath.Max(0, RoleFightMaxCount - GetRoleFightCount(sid));
    }

    /// <summary>
    /// 消耗挑战次数
    /// </summary>
    /// <param name="fightRoles">武将Sid列表</param>
    public void ConsumeFightCount(string[] fightRoles)
    {
        // One global attempt is charged per call whatever the roster size, and a sid listed twice
        // is counted twice; RoleFightCountDic must already exist.
        FightCount++;
        for (int i = 0; i < fightRoles.Length; i++)
        {
            if (RoleFightCountDic.ContainsKey(fightRoles[i]))
                RoleFightCountDic[fightRoles[i]]++;
            else
                RoleFightCountDic.Add(fightRoles[i], 1);
        }
    }

    /// <summary>
    /// 当前关卡通关
    /// </summary>
    public void CurLevelPass()
    {
        // Example with 3 levels per floor and 2 floors: the level goes 0 to 1 to 2, then resets to
        // 0 and the floor goes from 0 to 1; passing the last level of floor 1 moves the floor
        // index to 2, one past the end, which CurFloorSid maps back to the last floor.
        if (CurLevelIndex < CurFloorDB.Levels.Length - 1)
            ++CurLevelIndex;
        else
        {
            CurLevelIndex = 0;
            if (CurFloorIndex < CurPlayModeDB.Floors.Length - 1)
                ++CurFloorIndex;
            else
            {
                CurFloorIndex++;//只是为了最后在关闭界面过程中 数据的显示相对较正确
            }
        }
    }

    public int GetIconShowTips(params object[] args)
    {
       // The badge count is the remaining fights plus the remaining resets; for example, (5 - 2) +
       // (1 - 0) gives 4.
       return FightMaxCount - FightCount + (ResetMaxCount - ResetCount);
    }
    public bool IsVisible()
    {
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClimbTower))
        {
            return false;
        }
        // Both times zero means the info has not been loaded yet. The request is sent, false is
        // returned for now, and ClimbTowerChangeFunOpen is dispatched when the reply arrives.
        if (BeginTime == 0 && EndTime == 0)
        {
            ClimbTowerNet.Inst.GetInfo(()=> { GlobalEvent.dispatch(eEventName.ClimbTowerChangeFunOpen); });
            return false;
        }
        long nowtime = STime.getNowUnixTime();
        // The window is half open: it includes BeginTime and excludes EndTime.
        return nowtime >= BeginTime && nowtime < EndTime;
    }
}
