/*
 * Holds the fighter exam state for the current player: the exam config, the challenges used today,
 * level progress against a map picked by weekday, two fighter id lists and per-user tutorial
 * flags. InitFighterExMap must run before the level queries, because GetCurrentLevel,
 * GetNowLevelStage and the condition lookups read mapData without a null check. Progress is one
 * passLevelCount compared with the map's levels; GameOverChnagePassCount moves it and keeps a best
 * value. Guide flags are cached for the session and stored in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FighterExamModel : BaseModel
{
    /// <summary>
    /// Levels per progress-bar stage; GetNowLevelStage groups levels into blocks of this size.
    /// </summary>
    public const byte MaxProgressBarCount = 4;
    /// <summary>
    /// Default number of role slots the choose-role widget builds.
    /// </summary>
    public const byte MaxRoleCount = 5;
    /// <summary>
    /// Challenges used; reset by InitFighterExMap and compared with baseData.playCount for the
    /// remaining count and the red point.
    /// </summary>
    public byte playCount;
    public FighterExamConfig baseData;
    /// <summary>
    /// Set when the background move effect should play; the view reads it to hold back the boss
    /// display, and CheckMoveEffect clears it after one play.
    /// </summary>
    public bool isMoveEffect;
    /// <summary>
    /// Guide cache: -1 not yet read from PlayerPrefs, 0 guide needed, 1 guide done.
    /// </summary>
    private short _guideKeyOne;
    private short _guideKeyTwo;
    /// <summary>
    /// Whether the final pass award was taken; CanGetPassAwards and CheckRedPoint read it.
    /// </summary>
    public bool isGetPass;
    public FeMapData mapData;
    public List<string> fighters;
    public List<string> serverFighters;
    public int passLevelCount;
    /// <summary>
    /// Highest passLevelCount reached; the view refuses a sweep while the sweep target is above it.
    /// </summary>
    public int maxPassLevelCount;
    public string currentLevelSid;

    public static FighterExamModel inst
    {
        get
        {
            // Looked up through the facade by controller type, so this is the model
            // FighterExamController attached.
            return Facade.getModuleModel<FighterExamController, FighterExamModel>();
        }
    }
    public FighterExamModel()
    {
        playCount = 0;
        _guideKeyOne = -1;
        _guideKeyTwo = -1;
        isGetPass = false;
        passLevelCount = 0;
        isMoveEffect = false;
        fighters = new List<string>();
        serverFighters = new List<string>();
        baseData = GameConfig.get<FighterExamConfig>("1");
    }
    public bool IsFigthTime()
    {
        DateTime now = STime.getNowDateTime();
        // Returns false only from 04:50 to 04:59 by STime's clock, and true at every other minute.
        if (now.Hour == 4)
        {
            if (now.Minute >= 50)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 获得剩余挑战次数
    /// </summary>
    /// <returns></returns>
    public int GetSurplusPlayCount()
    {
        // Not clamped: if playCount goes past the configured count, the result is negative.
        return baseData.playCount - playCount;
    }
    /// <summary>
    /// 是否可以一键扫荡
    /// </summary>
    /// <returns></returns>
    public bool OpenSweep()
    {
        if (baseData != null)
        {
            // Zero counts as open; OnClickSweepSomeLevel checks the VIP level only when sweepVip
            // is above zero.
            if (baseData.sweepVip >= 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 是否可以跳过战斗
    /// </summary>
    /// <returns></returns>
    public bool OpenSkipFight()
    {
        if (baseData != null)
        {
            if (!string.IsNullOrEmpty(baseData.skipFight))
            {
                // Only the exact, case-sensitive string "ok" enables skipping.
                if (baseData.skipFight.Equals("ok"))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 获得vip额外刷新次数
    /// </summary>
    /// <returns></returns>
    public int GetVipAddRefreshCount()
    {
        int vip = UserInfoModel.inst.vip;
        int[] array = baseData.refreshVipAdd;
        int add = 0;
        if (array != null)
        {
            // vip is used as an index into the config array, and a level past its end adds
            // nothing. Example: refreshVipAdd {0,1,3} with vip 2 adds 3; with vip 4 it adds 0.
            if (array.Length > vip)
            {
                add = array[vip];
            }
        }
        return add;
    }
    public int GetVipAddFailCount()
    {
        // Same lookup as GetVipAddRefreshCount, over failVipAdd.
        int vip = UserInfoModel.inst.vip;
        int[] array = baseData.failVipAdd;
        int add = 0;
        if (array != null)
        {
            if (array.Length > vip)
            {
                add = array[vip];
            }
        }
        return add;
    }
    public bool CheckRedPoint()
    {
        // The red point shows when the mode is open and either levels remain with challenges left,
        // or all levels are passed and the pass award is not yet taken.
        if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FighterExam))
        {
            if (!IsPassOver())
            {   
                if (baseData.playCount > playCount)
                    return true;
            }
            else
            {
                if (!isGetPass)
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 将NPC配置转换为角色配置
    /// </summary>
    /// <param name="my"></param>
    /// <returns></returns>
    public RoleConfig ToRoleConfig(FighterExNpcConfig my)
    {
        RoleConfig cfg = new RoleConfig();
        RoleData data = BagModel.inst.GetRoleDataBySid(my.id);
        cfg.Sid = my.id;
        cfg.name = my.name;
        cfg.originalStar = my.star;
        cfg.originalStage = my.stage;
        cfg.iconSquare = my.iconSquare;
        // All three skill entries point to the same my.skills array.
        cfg.skills = new string[][] { my.skills, my.skills, my.skills };
        cfg.descEx = my.descEx;
        cfg.Aptitude = my.Aptitude;
        return cfg;
    }
    /// <summary>
    /// 使用一次挑战次数
    /// </summary>
    public void UsePlayCount()
    {
        playCount++;
    }
    /// <summary>
    /// 是否需要播放新手引导1
    /// </summary>
    /// <returns></returns>
    public bool IsNeedGuideOne()
    {
        return IsNeedGuide(oneGuidePath, ref _guideKeyOne);
    }
    /// <summary>
    /// 是否需要播放新手引导2
    /// </summary>
    /// <returns></returns>
    public bool IsNeedGuideTwo()
    {
        return IsNeedGuide(twoGuidePath, ref _guideKeyTwo);
    }
    private bool IsNeedGuide(string path, ref short key)
    {
        // PlayerPrefs is read only on the first call and the answer is cached in key. A stored
        // non-empty string means done (1, returns false); anything else sets 0 and returns true,
        // and true keeps coming back until SaveGuideValue sets key to 1.
        if (key < 0)
        {
            if (PlayerPrefs.HasKey(path) && !string.IsNullOrEmpty(PlayerPrefs.GetString(path)))
            {
                key = 1;
                return false;
            }
            else
            {
                key = 0;
                return true;
            }
        }
        else if (key == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    private string oneGuidePath
    {
        // The key includes the user Uid, so each account on a device has its own guide flag.
        get { return string.Format("fighterExam_1_{0}", UserInfoModel.inst.Uid); }
    }
    private string twoGuidePath
    {
        get { return string.Format("fighterExam_2_{0}", UserInfoModel.inst.Uid); }
    }
    /// <summary>
    /// 保存是否需要播放新手引导
    /// </summary>
    public void SaveGuideValueOne()
    {
        string path = oneGuidePath;
        SaveGuideValue(path,ref _guideKeyOne);
    }
    public void SaveGuideValueTwo()
    {
        string path = twoGuidePath;
        SaveGuideValue(path, ref _guideKeyTwo);
    }
    private void SaveGuideValue(string path, ref short key)
    {
        // If the key already exists, neither PlayerPrefs nor the cached key changes.
        if (PlayerPrefs.HasKey(path)) return;
        key = 1;
        PlayerPrefs.SetString(path, "ok");
    }
    /// <summary>
    /// 初始化关卡
    /// </summary>
    public void InitFighterExMap()
    {
        DateTime dateTime = STime.getNowDateTime();
        // Maps the day to 1..7 with Monday 1 and Sunday 7, and treats hours before 05:00 as the
        // previous day. Example: Monday 03:00 gives 1, minus 1 is 0, wrapped to 7, so Sunday's map
        // is used; Sunday 10:00 gives 0, wrapped to 7.
        int week = (int)dateTime.DayOfWeek;
        if (week == 0) week = 7;
        if(dateTime.Hour >= 0 && dateTime.Hour < 5)
        {
            week--;
        }
        if (week == 0) week = 7;
        mapData = null;
        mapData = new FeMapData(week.ToString());
        // A new map resets the day's challenge and pass counts; maxPassLevelCount is kept.
        playCount = 0;
        passLevelCount = 0;
    }
    /// <summary>
    /// 获取当前关卡
    /// </summary>
    /// <returns></returns>
    public FeLevelData GetCurrentLevel()
    {
        int count = mapData.levelList.Count;
        // The index is passLevelCount, the first level not yet passed; once all are passed it
        // stays on the last one. Example with 8 levels: 3 passed gives levelList[3], 8 passed
        // gives levelList[7]; an empty list or a count above 8 gives null.
        if (count > 0 && passLevelCount <= count)
        {
            if (passLevelCount >= count)
            {
                return mapData.levelList[count - 1];
            }
            else
            {
                return mapData.levelList[passLevelCount];
            }
        }
        return null;
    }
    /// <summary>
    /// 使用ID获取关卡
    /// </summary>
    /// <param name="sid"></param>
    /// <returns></returns>
    public FeLevelData GetLevelWithID(string sid)
    {
        if (mapData.levelList.Count > 0)
        {
            // An empty map returns null without calling the map lookup.
            return mapData.GetLevelWithID(sid);
        }
        return null;
    }
    /// <summary>
    /// 旧获取通关奖条件
    /// </summary>
    /// <returns></returns>
    public string GetOldWinConditionDesc()
    {
        string desc = string.Empty;
        int count = mapData.levelList.Count;
        // Gives the condition of the last passed level, of the first level when none are passed,
        // of the last level once all are passed, and an empty string when the list is empty or
        // passLevelCount goes past it.
        if (count > 0 && passLevelCount <= count)
        {
            if (passLevelCount >= count)
            {
                desc = mapData.levelList[count - 1].baseData.condition;
            }
            else
            {
                if (passLevelCount > 0)
                {
                    desc = mapData.levelList[passLevelCount - 1].baseData.condition;
                }
                else
                {
                    desc = mapData.levelList[0].baseData.condition;
                }
            }
        }
        return desc;
    }
    /// <summary>
    /// 获取当前阶段
    /// </summary>
    /// <returns></returns>
    public List<FeLevelData> GetNowLevelStage()
    {
        int count = FighterExamModel.MaxProgressBarCount;
        List<FeLevelData> list = new List<FeLevelData>();
        int levelCount = mapData.baseData.levels.Length;
        if (levelCount > 0)
        {
            FeLevelData another;
            // The start index is passLevelCount rounded down to a multiple of 4, and the last
            // block is cut short at the end. Example with 10 levels: 5 passed gives levels 4..7; 8
            // or 10 passed gives index 8 and count 2, so levels 8..9. With 8 levels and 8 passed,
            // index 8 is past the end, so it steps back to levels 4..7.
            int index = passLevelCount / count;//通一个新阶段时就是=n
            index = count * index;//跳到下一阶段区域
            if (index < levelCount)
            {
                if (index + count >= levelCount)
                {
                    count = levelCount - index;
                }
            }
            else
            {
                index -= 4;
            }
            for (int i = 0; i < count; i++)
            {
                // Ids come from the config's level array; ids the map can't resolve are skipped,
                // so the list can be shorter than count.
                another = mapData.GetLevelWithID(mapData.baseData.levels[index + i]);
                if (another != null)
                    list.Add(another);
            }
        }
        return list;
    }
    /// <summary>
    /// 是否通关了整个关卡
    /// </summary>
    /// <returns></returns>
    public bool IsPassOver()
    {
        if (mapData != null)
        {
            // Needs exact equality with the configured level count; returns false while mapData is
            // null.
            if(passLevelCount == mapData.baseData.levels.Length)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 可以领取最终奖励
    /// </summary>
    /// <returns></returns>
    public bool CanGetPassAwards()
    {
        if (IsPassOver())
        {
            if (!isGetPass)
                return true;
        }
        return false;
    }
    public int GetNpcFightValue(string[] npcs)
    {
        // Sums fightVal for each NPC id found in config; unknown ids and a null array add nothing.
        int value = 0;
        if (npcs != null)
        {
            for (int i = 0; i < npcs.Length; i++)
            {
               FighterExNpcConfig data = GameConfig.get<FighterExNpcConfig>(npcs[i]);
               if (data != null)
                   value += data.fightVal;
            }
        }
        return value;
    }
    /// <summary>
    /// while contain fighter
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool ContainsFighter(string id)
    {
        return fighters.Contains(id);
    }

    /// <summary>
    /// 检测阵容上角色的数量
    /// </summary>
    /// <param name="roles"></param>
    /// <returns></returns>
    public bool CheckPosTypeIsOk(string[] roles)
    {
        // Counts roles by posType 1, 2 and 3; other types and unknown ids are not counted. Fails
        // when any one row goes over baseData.maxRole, e.g. maxRole 2 with three posType 1 roles.
        int maxCount = baseData.maxRole;
        int front = 0;
        int middle = 0;
        int back = 0;
        for (int i = 0; i < roles.Length; i++)
        {
            FighterExNpcConfig data = GameConfig.get<FighterExNpcConfig>(roles[i]);
            if (data != null)
            {
                switch (data.posType)
                {
                    case 1:
                        front += 1;
                        break;
                    case 2:
                        middle += 1;
                        break;
                    case 3:
                        back += 1;
                        break;
                }
            }
        }
        if ((front > maxCount) || (middle > maxCount) || (back > maxCount))
            return false;
        return true;
    }
    public void GameOverChnagePassCount(int count)
    {
        // Sets current progress and raises the best value if needed; a lower count never lowers
        // maxPassLevelCount.
        passLevelCount = count;
        if (passLevelCount > maxPassLevelCount)
        {
            maxPassLevelCount = passLevelCount;
        }
    }
    public void TryChangeRoleData(string oldSid, string newSid)
    {
        // Swaps a role between the lists. newSid takes oldSid's place in fighters, or is added at
        // the end when oldSid is absent; if newSid was in serverFighters, oldSid takes its place
        // there. Example: fighters [a,b] and serverFighters [c,d], swapping b for c, give [a,c]
        // and [b,d].
        int index = -1;
        if (fighters.Contains(oldSid))
        {
            index = fighters.IndexOf(oldSid);
            fighters.RemoveAt(index);
        }
        if (index >= 0)
        {
            fighters.Insert(index, newSid);
        }
        else
            fighters.Add(newSid);
        if (serverFighters.Contains(newSid))
        {
            index = serverFighters.IndexOf(newSid);
            serverFighters.RemoveAt(index);
            serverFighters.Insert(index, oldSid);
        }
    }
    public void CloseSeverFighters()
    {
        // Removes from serverFighters each id now in fighters, one occurrence per fighter entry.
        for (int i = 0; i < fighters.Count; i++)
        {
            if(serverFighters.Contains(fighters[i]))
                serverFighters.Remove(fighters[i]);
        }
    }
}
