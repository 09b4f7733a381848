/*
 * Holds the liking rules for heroes, built over the liking, experience, stage and release configs
 * and the player's owned heroes in BagModel. The constructor caches every experience level key and
 * every group id from config. Per-hero lookups then read each owned hero's LikingData. The
 * coefficient methods sum weighted hero stats, and UpdateLikingProp fills per-hero bonus tables
 * that the two getters read afterwards. The achievement helpers count owned heroes by liking stage
 * or level.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The IIconTips members return fixed values.
/// </summary>
public class HeroLikingModel : BaseModel, IIconTips
{
    /// <summary>
    /// Experience level keys in config enumeration order; their count is taken as the top liking
    /// level.
    /// </summary>
    private List<string> mLikingExpLvs;
    private List<string> mLikingGroupIds;
    /// <summary>
    /// Number of LikingConfig entries, counted once when the model is built.
    /// </summary>
    private int maxGroupNum;

    /// <summary>
    /// There is no separate singleton; this returns the instance held by HeroRoleModel.
    /// </summary>
    public static HeroLikingModel Inst
    {
        get
        {
            return HeroRoleModel.inst.heroLikingModel;
        }
    }

    public List<string> LikingGroupIds
    {
        get
        {
            return mLikingGroupIds;
        }
    }

    //key roleSid
    Dictionary<string, Dictionary<string, double>> m_propDic = new Dictionary<string, Dictionary<string, double>>();

    /// <summary>
    /// Same layout as m_propDic, keyed by hero Sid, then by property name, but for percentage
    /// bonuses.
    /// </summary>
    Dictionary<string, Dictionary<string, double>> m_propDic_percent = new Dictionary<string, Dictionary<string, double>>();

    public HeroLikingModel()
    {
        mLikingExpLvs = new List<string>();
        Dictionary<string, ConfigData> configExp = Config.getConfig<LikingExpConfig>();
        foreach (KeyValuePair<string, ConfigData> data in configExp)
        {
            mLikingExpLvs.Add(((LikingExpConfig)data.Value).lv);
        }

        maxGroupNum = GameConfig.getCount<LikingConfig>();
        mLikingGroupIds = new List<string>();
        Dictionary<string, ConfigData> config = Config.getConfig<LikingConfig>();
        foreach (KeyValuePair<string, ConfigData> data in config)
        {
            mLikingGroupIds.Add(((LikingConfig)data.Value).id);
        }
    }

    public int MaxGroupNum
    {
        get
        {
            return maxGroupNum;
        }
    }

    public int MaxTotalLv
    {
        get
        {
            return mLikingExpLvs.Count;
        }
    }

    /// <summary>
    /// 获取角色当前阶段的最高级LikingExpConfig
    /// </summary>
    /// <param name="roleSid">角色Sid</param>
    /// <returns></returns>
    public LikingExpConfig GetCurrentStageMaxLvLikingExpConfigByRoleSid(string roleSid)
    {
        // Scans levels in cached order and takes the first entry whose stage matches the hero's
        // stage config id and whose stageLv equals that stage's maxLv. Returns null if no entry
        // matches or the hero is not owned.
        LikingExpConfig retData = null;
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
        if (roleData == null)
            return null;

        for (int i = 0, mlen = mLikingExpLvs.Count; i < mlen; i++)
        {
            LikingExpConfig info = GameConfig.get<LikingExpConfig>(mLikingExpLvs[i]);
            if (info.stageLimit == roleData.LikingData.BaseLikingStageConfig.id.ToInt() && info.stageLv == roleData.LikingData.BaseLikingStageConfig.maxLv)
            {
                retData = info;
                break;
            }
        }

        return retData;
    }

    /// <summary>
    /// 获取下一级LikingExpConfig
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public LikingExpConfig GetNextLvLikingExpConfigByRoleSid(string roleSid)
    {
        LikingExpConfig retData = null;
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
        if (roleData == null)
            return null;
        // At the top level there is no next entry, so null is returned.
        if (roleData.LikingData.BaseLikingExpConfig.lv.ToInt() >= MaxTotalLv)
            return null;

        // Levels are looked up by key, so level 7 reads the entry keyed "8". This assumes level
        // keys are consecutive numbers.
        retData = GameConfig.get<LikingExpConfig>((roleData.LikingData.BaseLikingExpConfig.lv.ToInt() + 1).ToString());

        return retData;
    }

    /// <summary>
    /// 根据角色性别获取 liking 阶段的名字
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public string GetLikingGroupNameByRoleSid(string roleSid)
    {
        // Returns an empty string for an unowned hero or a sex value with no case below.
        string retData = "";
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
        if (roleData == null)
            return retData;

        switch (roleData.baseData.RoleSexType)
        {
            case DefRole.eRoleSexType.Boy:
                retData = roleData.LikingData.BaseLikingStageConfig.nameBoy;
                break;
            case DefRole.eRoleSexType.Gril:
                retData = roleData.LikingData.BaseLikingStageConfig.nameGirl;
                break;
            case DefRole.eRoleSexType.NoNoNoNo:
                retData = roleData.LikingData.BaseLikingStageConfig.nameNo;
                break;
        }

        return retData;
    }

    /// <summary>
    /// Linear search with exact string equality; an id missing from cfg.idArray counts as not
    /// released.
    /// </summary>
    public bool isRelease(RoleNeedConfig cfg, string id)
    {
        for (int i = 0; i < cfg.idArray.Length; i++)
        {
            if (cfg.idArray[i] == id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获取当前角色好感度系数
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public int GetCoefficientValueByRoleSid(string roleSid)
    {
        // While liking is not open, every hero's coefficient is 0.
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Liking))
            return 0;

        int retData = 0;
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
        if (roleData == null)
            return retData;

        // The hero's liking base data must hold at least six coefficients. For example, with
        // coefficients {2,3,1,5,4,10}, Star 5, Stage 2, level "7" and stageLimit 1, these four
        // lines add 10+6+7+5 = 28.
        retData += roleData.LikingData.BaseData.coefficient[0] * roleData.Star;
        retData += roleData.LikingData.BaseData.coefficient[1] * roleData.Stage;
        retData += roleData.LikingData.BaseData.coefficient[2] * roleData.LikingData.BaseLikingExpConfig.lv.ToInt();
        retData += roleData.LikingData.BaseData.coefficient[3] * roleData.LikingData.BaseLikingExpConfig.stageLimit;
        int rCount = 0;
        RoleNeedConfig rnCfg = GameConfig.get<RoleNeedConfig>("1");
        // length starts at the group size and drops by one for each member missing from the
        // release list, so it counts released members only.
        int length = roleData.LikingData.BaseData.group.Length;
        for (int i = 0, mlen = roleData.LikingData.BaseData.group.Length; i < mlen; i++)
        {
            if (!isRelease(rnCfg, roleData.LikingData.BaseData.group[i]))
            {
                length--;
            }

            // rCount counts every owned group member, whether released or not.
            if (BagModel.inst.GetRoleDataBySid(roleData.LikingData.BaseData.group[i]) != null)
                rCount++;
        }

        // Continuing the example, 3 owned members add 4*3 = 12 for 40. If the group has 3 released
        // members, the full-set bonus adds 10 for 50.
        retData += roleData.LikingData.BaseData.coefficient[4] * rCount;
        if (rCount == length)
            retData += roleData.LikingData.BaseData.coefficient[5];

        // The title bonus is truncated to int and added for every owned hero.
        retData += (int)TitleModel.inst.Liking;

        return retData;
    }

    /// <summary>
    /// 获取一组角色对应的好感度系数
    /// </summary>
    /// <param name="listRoleData"></param>
    /// <returns></returns>
    public int GetSomeRolesCoefficientValueByRoleSidList(List<RoleData> listRoleData)
    {
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Liking))
            return 0;

        int retData = 0;
        // Every Sid in the list comes from an existing RoleData, so each one adds its full
        // coefficient.
        for (int i = 0, mlen = listRoleData.Count; i < mlen; i++)
        {
            retData += GetCoefficientValueByRoleSid(listRoleData[i].Sid);
        }
        return retData;
    }

    /// <summary>
    /// 获取当前所有拥有的角色的好感度系数
    /// </summary>
    /// <returns></returns>
    public int GetSomeRolesCoefficientValueByRoleSidList()
    {
        // The feature check is made here and again in the overload and in each per-hero call; any
        // of them returns 0 while liking is closed.
        return FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Liking)
                   ? GetSomeRolesCoefficientValueByRoleSidList(BagModel.inst.RoleDataList)
                   : 0;
    }

    /// <summary>
    /// Rebuilds both bonus tables for one hero from its current experience config. Call it whenever
    /// that config changes, since the getters only read what was stored last.
    /// </summary>
    public void UpdateLikingProp(RoleData role)
    {
        // Existing tables are cleared rather than replaced, so a level change leaves no stale
        // keys.
        if (m_propDic.ContainsKey(role.Sid))
            m_propDic[role.Sid].Clear();
        else
            m_propDic.Add(role.Sid, new Dictionary<string, double>());

        if (m_propDic_percent.ContainsKey(role.Sid))
            m_propDic_percent[role.Sid].Clear();
        else
            m_propDic_percent.Add(role.Sid, new Dictionary<string, double>());

        string[][] arr = role.LikingData.BaseLikingExpConfig.propValue;
        for (int i = 0; i < arr.Length; i++)
        {
            string key = arr[i][0];
            double val = PropAddUtils.GetFixProp(arr[i]);
            // A key enters the table only if its first value is above 0. Later entries for the
            // same key are added whatever their sign, so "atk" 5 then "atk" 3 store 8.
            if (m_propDic[role.Sid].ContainsKey(key))
            {
                m_propDic[role.Sid][key] += val;
            }
            else
            {
                if (val > 0)
                    m_propDic[role.Sid].Add(key, val);
            }
        }

        // The percentage pass follows the same rules as the fixed pass, using
        // PropAddUtils.GetPercentProp.
        string[][] arrPercent = role.LikingData.BaseLikingExpConfig.propPercentValue;
        for (int i = 0; i < arrPercent.Length; i++)
        {
            string key = arrPercent[i][0];
            double val = PropAddUtils.GetPercentProp(arrPercent[i]);

            if (m_propDic_percent[role.Sid].ContainsKey(key))
            {
                m_propDic_percent[role.Sid][key] += val;
            }
            else
            {
                if (val > 0)
                    m_propDic_percent[role.Sid].Add(key, val);
            }
        }
    }

    public double GetLikingAddFixProp(RoleData role, string propName)
    {
        double result = 0;
        // Returns 0 if UpdateLikingProp has not yet run for this hero or the property had no
        // positive first value.
        if (m_propDic.ContainsKey(role.Sid) && m_propDic[role.Sid].ContainsKey(propName))
        {
            result = m_propDic[role.Sid][propName];
        }
        return result;
    }

    public double AddPercentFight(RoleData role, string propName)
    {
        double result = 0;

        // Reads the percentage table under the same rules as GetLikingAddFixProp; the result is 0
        // when nothing is stored.
        if (m_propDic_percent.ContainsKey(role.Sid) && m_propDic_percent[role.Sid].ContainsKey(propName))
        {
            result = m_propDic_percent[role.Sid][propName];
        }
        return result;
    }

    /// <summary>
    /// 检查是否有可以提升好感度的道具
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public bool CheckIsCanUpRoleLiking(string roleSid)
    {
        // False when liking is closed, the hero is not owned, or the hero is at the top level.
        // Otherwise true as soon as any listed item has a count above 0.
        bool result = false;
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Liking))
            return false;

        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
        if (roleData == null)
            return false;

        if (roleData.LikingData.BaseLikingExpConfig.lv.ToInt() >= MaxTotalLv)
            return false;

        for (int i = 0, mlen = roleData.LikingData.BaseData.items.Length; i < mlen; i++)
        {
            ItemData data = BagModel.inst.GetItemBySid(roleData.LikingData.BaseData.items[i]);
            if (data != null && data.count > 0)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    #region 成就新增
    /// <summary>
    /// 好感度阶段达到stage的人数是否达到rolecount
    /// </summary>
    /// <returns></returns>
    public bool GetIsRoleCloseToNum(int rolecount, int stage)
    {
        // Counts owned heroes whose stageLimit reaches stage and returns true once the count
        // reaches rolecount. An empty hero list returns false even when rolecount is 0 or less.
        int count = BagModel.inst.RoleDataList.Count;
        int RoleLv = 0;
        RoleData tempData;
        for (int i = 0; i < count; i++)
        {
            tempData = BagModel.inst.RoleDataList[i];
            if (tempData.LikingData.BaseLikingExpConfig.stageLimit >= stage)
                RoleLv++;

            if (RoleLv >= rolecount)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 好感度阶段达到stage的人数
    /// </summary>
    /// <param name="stage"></param>
    /// <returns></returns>
    public int GetCountCloseToNum(int stage)
    {
        // Same test as GetIsRoleCloseToNum, but counts every owned hero without stopping early.
        int count = BagModel.inst.RoleDataList.Count;
        int RoleLv = 0;
        RoleData tempData;
        for (int i = 0; i < count; i++)
        {
            tempData = BagModel.inst.RoleDataList[i];
            if (tempData.LikingData.BaseLikingExpConfig.stageLimit >= stage)
                RoleLv++;
        }

        return RoleLv;
    }

    /// <summary>
    /// 好感度等级到人数
    /// </summary>
    /// <param name="rolecount"></param>
    /// <param name="stage"></param>
    /// <returns></returns>
    public bool GetIsRoleImpressionLevelToNum(int rolecount, int stage)
    {
        // Despite the parameter name, this compares each hero's liking level number, not its
        // stage, and stops once rolecount heroes reach it.
        int count = BagModel.inst.RoleDataList.Count;
        int RoleLv = 0;
        RoleData tempData;
        for (int i = 0; i < count; i++)
        {
            tempData = BagModel.inst.RoleDataList[i];
            if (Utils.StrToInt(tempData.LikingData.BaseLikingExpConfig.lv) >= stage)
                RoleLv++;

            if (RoleLv >= rolecount)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 好感度等级达到stage的人数
    /// </summary>
    /// <param name="stage"></param>
    /// <returns></returns>
    public int GetCountRoleImpressionLevelToNum(int stage)
    {
        // Counts every owned hero whose liking level number is at least stage.
        int count = BagModel.inst.RoleDataList.Count;
        int RoleLv = 0;
        RoleData tempData;
        for (int i = 0; i < count; i++)
        {
            tempData = BagModel.inst.RoleDataList[i];
            if (Utils.StrToInt(tempData.LikingData.BaseLikingExpConfig.lv) >= stage)
                RoleLv++;
        }

        return RoleLv;
    }
    #endregion

    #region IIconTips
    public int GetIconShowTips(params object[] args)
    {
        return 0;
    }

    public bool IsVisible()
    {
        return true;
    }
    #endregion
}
