/*
 * Shared state for the trial feature, reached through s_instance from the controller's module
 * model: the current chapter and difficulty, per-chapter unlock and pass records, and the trial
 * and buy counts. The difficulty panel and the sweep view read and write these fields directly,
 * and GetDiffPass combines the pass record with the player's level. GetIconShowTips also checks
 * several other modes and returns a number hint if any of them has something left.
 */
using System.Collections.Generic;
using System;
public class ClothTrialModel : BaseModel,IIconTips
{   
    public List<StoleData> m_clothDataList = new List<StoleData>();
    public string m_currentChapterID;
    public string m_lastHeroSID = "";
    public int m_currentDifficultLevel = 0;
    public Dictionary<string, int> m_chapterDiffcultyRecordDic = new Dictionary<string, int>();
    /// <summary>
    /// Pass record per chapter id; GetDiffPass counts a difficulty as passed when the stored value
    /// is greater than it.
    /// </summary>
    public Dictionary<string, int> CurrtenPass = new Dictionary<string, int>();
    /// <summary>
    /// With this limit at 0, CheckLevelLimit returns true for any level of 0 or more.
    /// </summary>
    public const int m_trialLevelLimit = 0;
    public int m_userLevelLimit = 0;
    public static ClothTrialModel s_instance
    {
        get { return Facade.getModuleModel<ClothTrialController, ClothTrialModel>(); }
    }

    /// <summary>
    /// 总共可讨伐的次数
    /// </summary>
    public int m_allTrialCount;
    /// <summary>
    /// 当日剩余的试炼讨伐次数
    /// </summary>
    public int m_remainTrialCount;

    /// <summary>
    /// 可以购买的总次数
    /// </summary>
    public int m_allTrialBuyCount;
    /// <summary>
    /// 剩余的购买次数
    /// </summary>
    public int m_remainTrialBuyCount;

    public string m_CurChooseChapterID;

    public const int m_functionLevelLimit = 20;
    public bool showDiffcultPanel = false;
    public bool showChoosePanel = false;

    public bool CheckLevelLimit()
    {
        if (UserInfoModel.inst.Lv >= m_trialLevelLimit)
            return true;
        return false;
    }

    /// <summary>
    /// Checks in order: remaining trials, remaining loot, boss challenges, guard resets or an
    /// unopened box, and then the summed maze reset counts. The first that has anything returns
    /// Tips_show_number, and if none do it returns none.
    /// </summary>
    public int GetIconShowTips(params System.Object[] args)
    {
        if(s_instance.m_remainTrialCount > 0)
        {
            return (int)TipsType.Tips_show_number;
        }
        else if (SharasojyuModel.s_instance.m_remainLootCount > 0)
        {
            return (int)TipsType.Tips_show_number;
        }
        else if (BossFightModel.inst.LeftChallegeTimes > 0)
        {
            return (int)TipsType.Tips_show_number;
        }
        else if (GuardAthenaModel.inst.ResetGuardNum > 0 || !GuardAthenaModel.inst.HasOpenBox)
        {
            return (int)TipsType.Tips_show_number;
        }
        else
        {
            int remain = 0;
            foreach(MazeBaseInfo info in MazeModel.s_instance.m_TodayMazeInfoDic.Values)
            {
                remain += info.m_remainResetCount;
            }
            if(remain > 0)
            {
                return (int)TipsType.Tips_show_number;
            }
            else
                return (int)TipsType.none;
        }
    }
    
    public bool IsVisible()
    {
        return true;
    }

    public class  Difficult
    {
        public string m_id ="";
        public int m_difficulty ;

    }

    /// <summary>
    /// Looks up id in CurrtenPass and returns true only if the stored value is greater than diff
    /// and the player's level is at least limitLv. With stored 3, diff 2 and limitLv 30 it is true
    /// at level 30 and false at 29, and diff 3 is false; an id not in the dictionary gives false.
    /// </summary>
    public bool GetDiffPass(string id,int diff, int limitLv)
    {
        bool result = false;
        if (CurrtenPass.Count > 0)
        {
            foreach (KeyValuePair<string, int> node in CurrtenPass)
            {
                if (node.Key == id)
                {
                    result = node.Value > diff;
                    if (result)
                        result = limitLv <= UserInfoModel.inst.Lv;
                    break;
                }

            }
        }

        return result;
    }
}
