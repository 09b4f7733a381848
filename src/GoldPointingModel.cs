/*
 * Holds gold-pointing state and derives display values from config on each read. The daily limit
 * comes from the VIP table, the per-click cost from the used count, the batch size from the click
 * count and remaining uses, and a minimum-gold estimate from the days since onlineTime. GPCount is
 * set from outside and feeds the cost, batch and estimate getters. OnInitData must run before
 * OnClearCrit, since it allocates the crit array.
 */
using UnityEngine;
using System;

public class GoldPointingModel:BaseModel
{
    public static GoldPointingModel s_instance
    {
        get
        {
            return Facade.getModuleModel<GoldPointingController, GoldPointingModel>();
        }
    }
    /// <summary>
    /// 每次点金次数
    /// </summary>
    int m_GPAllCount = 0;
    /// <summary>
    /// 已点击次数
    /// </summary>
    int m_GPCount = 0;
    /// <summary>
    /// 当前数字变化值（显示在界面）
    /// </summary>
    int m_currentContinuousGPCount = 3;
    /// <summary>
    /// 当前每次点金花费
    /// </summary>
    int m_currentGPCostCount;
    /// <summary>
    /// 至少获得
    /// </summary>
    int m_getGoldAtLeastCount;
    /// <summary>
    /// 连续点金（批量购买）开关
    /// </summary>
    public bool m_ContinuousGP=true;


    /// <summary>
    /// 每次最大点金数
    /// </summary>
    const int m_maxGPCountEachTime = 15;


    #region 连续点金
    /// <summary>
    /// 连续点金次数
    /// </summary>
    public int m_continuousGPClickCount = 1;
    #endregion

    /// <summary>
    /// 暴击随机数组
    /// </summary>
    int[] m_critNArray = null;

    /// <summary>
    /// 点金类型
    /// </summary>
    eGPType m_GPType = eGPType.GP;


    #region 公有方法

    /// <summary>
    /// 后台请求已点金次数
    /// </summary>
    /// <param name="_callBack"></param>
    public void OnInitData(CallBack _callBack = null)
    {
        //0.从后台获取点金次数
        m_critNArray = new int[m_maxGPCountEachTime];

        // Each call replaces the crit array with a fresh 15-slot one before requesting the used
        // count; the callback is passed through to the net layer.
        GameNetBase.getNet<GoldPointtingNet>().OnGetGPCount(_callBack);
   
    }

    /// <summary>
    /// 清空之前点击的暴击数
    /// </summary>
    public void OnClearCrit()
    {
        // Zeroes the entries only when the array still has 15 slots, since Crit_N_Array may have
        // replaced it.
        if (m_maxGPCountEachTime.Equals(m_critNArray.Length))
        {
            for (int i = 0; i < m_maxGPCountEachTime;i++)
            {
                m_critNArray[i] = 0;
            }
        }
    }

    #endregion


    #region 数据中心
    /// <summary>
    /// 本日最大点金数
    /// </summary>
    public int GPAllCount
    {
        get
        {
            //1.计算每日最大点金次数(需要根据VIP等级)
            int currentVip = UserInfoModel.inst.vip;
            // Recomputed on every read from the VIP row keyed by the level as text; the float
            // limit is truncated.
            m_GPAllCount = (int)GameConfig.get<VipConfig>(currentVip.ToString()).pointGoldLimt;
            return m_GPAllCount;
        }
    }

    /// <summary>
    /// 已点金次数
    /// </summary>
    public int GPCount
    {
        get
        {

            return m_GPCount;
        }
        set
        {
            m_GPCount = value;
        }
    }

    /// <summary>
    /// 点金类型
    /// </summary>
    public eGPType GPType
    {
        get
        {
            return  m_GPType;
        }
        set
        {
            m_GPType = value;
        }
    }

    /// <summary>
    /// 获取当前连续点金次数
    /// </summary>
    public int CurrentContinuousGPCount
    {
        get
        {
            int gpCount = GPAllCount - GPCount;
            int continuousGPCount = 0;
            // Click counts 1, 2, 3 and 4 map to 3, 5, 7 and 11; above 4, each extra click adds
            // one, so 6 gives 13; zero or less gives 0.
            if (1 == m_continuousGPClickCount)
            {
                continuousGPCount = 3;
            }
            if (2 == m_continuousGPClickCount)
            {
                continuousGPCount = 5;
            }
            if (3 == m_continuousGPClickCount)
            {
                continuousGPCount = 7;
            }
            if (4 == m_continuousGPClickCount)
            {
                continuousGPCount = 11;
            }
            if (m_continuousGPClickCount > 4)
            {
                continuousGPCount = 11;    //大于4的默认给11次
                continuousGPCount += m_continuousGPClickCount - 4;
            }
            // E.g. limit 20, used 18, click count 2: the batch of 5 exceeds the 2 remaining, so 2
            // is used; a negative remainder ends at 0 after the clamp.
            if (gpCount - continuousGPCount < 0)//剩余次数不够连续点击满足
            {
                continuousGPCount = gpCount;
            }
            else
            {
                int costCount = CurrentGPCostCount;
                long rmb = costCount > 0 ? UserInfoModel.inst.RMB / costCount : 0;
            }

            //保证不超过最大点金次数
            continuousGPCount = Mathf.Clamp(continuousGPCount, 0, m_maxGPCountEachTime);

            // The getter always recomputes, so a value written through the setter is replaced on
            // the next read.
            m_currentContinuousGPCount = continuousGPCount;
            return m_currentContinuousGPCount;
        }
        set
        {
            m_currentContinuousGPCount = value;
        }
    }




    /// <summary>
    /// 获取当前点金花费
    /// </summary>
    public int CurrentGPCostCount
    {
        get
        {
            int gpCostCount = 0;
            GoldPointingConfig gpTable = GameConfig.get<GoldPointingConfig>("GoldPointingConfigID");
            if (null!=gpTable)
            {
                int gpTableBuyCostLenth = gpTable.CurrentGPCostCount.Length;
                // Cost is indexed by the used count and repeats the last entry once the table is
                // exhausted: costs [10, 20, 50] with 5 used give 50; a missing config row gives 0.
                if (gpTableBuyCostLenth <= GPCount) //当按钮点击超过了配表中的次数，则最后一次进行处理
                {
                    gpCostCount = gpTable.CurrentGPCostCount[gpTableBuyCostLenth-1];
                }
                else
                    gpCostCount = gpTable.CurrentGPCostCount[GPCount];
            }
            return m_currentGPCostCount = gpCostCount;
        }
    }

    /// <summary>
    /// 实时预估至少获得
    /// </summary>
    public int GetGoldAtLeastCount
    {
        get
        {
            //时间过去了多少天，获取的金币数升序
            int i = (int)((STime.loginServerTime - STime.onlineTime) / 86400);

            GoldPointingConfig gpTable = GameConfig.get<GoldPointingConfig>("GoldPointingConfigID");
            int lenth = gpTable.BaseMoney.Length;
            //当服务器传过来的最长时间大于配表中最长的时间时和最长时间保持一致
            if (i >= lenth - 1) i = lenth - 1;
            if (i < 0)
            {
                i = 0;
                Log.l("服务器时间被修改,导致金币不能和服务器统一，请知会！");
            }
            // Unlike the cost getter, this needs the config row and a GrowthMoney entry at the
            // same index; e.g. base 1000, growth 50 and 4 used give 1200.
            int count = gpTable.BaseMoney[i] + m_GPCount * gpTable.GrowthMoney[i];
            return m_getGoldAtLeastCount = count;
        }
    }

    /// <summary>
    /// 暴击随机数组
    /// </summary>
    public int[] Crit_N_Array
    {
        get
        {
            return m_critNArray;
        }
        set
        {
            m_critNArray = value;
        }
    }
    #endregion
}
