/*
 * Per-level runtime state for a fighter exam level. The constructor loads the level config by sid.
 * The count methods add VIP bonuses from FighterExamModel.inst to the config's allowances. The
 * surplus methods subtract today's used counts from the free totals and clamp the result at zero.
 * The refresh cost comes from RmbArr once the free refreshes are used up. GetShowAwards turns the
 * config's raw award rows into AwardData.
 */
using System;
using System.Collections.Generic;


public class FeLevelData
{
    public int index;
    public string sid;
    public string mapSid;
    public FighterExamLevelConfig baseData;
    public byte failCount;     //今天打过多少次
    public byte refreshCount;

    public FeLevelData(string id)
    {
        sid = id;
        index = 0;
        failCount = 0;
        refreshCount = 0;
        // The count and award methods return zero or an empty list when baseData is null.
        baseData = GameConfig.get<FighterExamLevelConfig>(sid);
    }

    /// <summary>
    /// 返回剩余失败次数
    /// </summary>
    public int GetSurplusFailCount()
    {
        int result = GetFreeFailCount();
        // Clamps at zero: with 3 free, a failCount of 5 gives 0 and a failCount of 1 gives 2.
        if (failCount <= result)
        {
            result -= failCount;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// 获得今日免费失败次数
    /// </summary>
    public int GetFreeFailCount()
    {
        int result = 0;
        if (baseData != null)
        {
            result = baseData.failCount + FighterExamModel.inst.GetVipAddFailCount();
        }
        return result;
    }
    
    /// <summary>
    /// 返回剩余刷新次数
    /// </summary>
    public int GetSurplusRefreshCount()
    {
        int result = GetFreeRefreshCount();
        if (refreshCount <= result)
        {
            result -= refreshCount;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    public int GetRoleRefreshUseRmb()
    {
        int residue = GetSurplusRefreshCount();
        if (residue > 0)
        {
            return 0;
        }
        // The RmbArr index is the number of paid refreshes used so far: 2 free and a refreshCount
        // of 3 gives index 1. Any index past the end reuses the last price.
        residue = refreshCount - GetFreeRefreshCount();
        if (residue < baseData.RmbArr.Length)
        {
            return baseData.RmbArr[residue];
        }
        else
        {
            return baseData.RmbArr[baseData.RmbArr.Length - 1];
        }
    }

    /// <summary>
    /// 获得今日免费刷新次数
    /// </summary>
    public int GetFreeRefreshCount()
    {
        int result = 0;
        if (baseData != null)
        {
            result = baseData.freeCount + FighterExamModel.inst.GetVipAddRefreshCount();
        }
        return result;
    }

    /// <summary>
    /// 获得展示奖励列表
    /// </summary>
    public List<AwardData> GetShowAwards()
    {
        List<AwardData> datas = new List<AwardData>();
        if (baseData != null && baseData.awards != null)
        {
            AwardData tmp;
            Def.GoodsResType resType;
            foreach (var item in baseData.awards)
            {
                // Each award row is [resource type, id, count]. Only item rows build an ItemData
                // from the id; other types use just the type and the count.
                resType = (Def.GoodsResType)item[0].ToInt();
                if (resType.Equals(Def.GoodsResType.item))
                {
                    tmp = new AwardData();
                    tmp.mItemData = new ItemData(item[1]);
                    tmp.mCount = item[2].ToInt();
                    tmp.mItemData.count = (int) tmp.mCount;
                    tmp.mAwardType = AwardType.prop;
                    tmp.mGoodsType = Def.GoodsResType.item;
                }
                else
                {
                    tmp = new AwardData(resType, item[2].ToInt());
                }
                datas.Add(tmp);
            }
        }
        return datas;
    }

}
