/*
 * Holds the recharge state shared by the recharge widgets: purchase locks, first-charge status,
 * the SDK and server product lists, and one GiftPakageGoods per GiftPakageConfig entry built in
 * the constructor. TimeOutSetFlag and ResetBuyFlag work as a pair to block package purchases for
 * BUYPAKAGEINTERVAL seconds. The lookup helpers search their lists linearly. FilterPakageList and
 * CurIconCfg choose entries by the current time window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ReChargeModel : BaseModel, IIconTips
{
    /// <summary>
    /// Seconds that m_CanBuyFlag stays false after a package purchase request.
    /// </summary>
    public const float BUYPAKAGEINTERVAL = 2;
    /// <summary>
    /// 是否开启腾讯的退款功能
    /// </summary>
    public bool IsTuikuanOpen = false;
    public bool m_VIPToRecharge = false;
    public bool m_VIPToFirstCharge = false;
    /// <summary>
    /// 官方服充值卡活动
    /// </summary>
    public bool monthIsBuy = false;
    /// <summary>
    /// 是否能充值
    /// </summary>
    public bool IsCanRecharge = false;

    public int monthBuyTime = 0;

    public List<ReChargeInfo> reChargeList = new List<ReChargeInfo>();
    /// <summary>
    /// 限时礼包活动的已购买的数量
    /// </summary>
    public List<int> isChargeList = new List<int>();

    private bool mIsFirstReCharged=false;
    /// <summary>
    /// Every assignment broadcasts an event, even one that repeats the current value: false shows
    /// the first-recharge button and true closes it.
    /// </summary>
    public bool isFirstReCharged
    {
        get { return mIsFirstReCharged; }
        set
        {
            mIsFirstReCharged = value;
            if (!mIsFirstReCharged)
            {
                GlobalEvent.dispatch(eEventName.ShowFistReChargeBtn);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.CloseFirstReChargeBtn);
            }
        }
    }

	// 是否可以购买标识
	public bool IsRechargeIng = false;
    
    public RechargeViewType m_ViewType = RechargeViewType.Diamond;

    public bool m_CanBuyFlag = true;

    public List<Json_Goods> goods_list;

    public List<GiftPakageGoods> m_PakageGoods;

    public List<Json_Goods> m_SDKGoods;

    public bool IsFirstShowRecharge = false;
    public bool IsFirstShowRechargeInPVE = false;

    public const int m_VipMinLv = 0;
    public const int m_VipMaxLv = 18;

    public static ReChargeModel Inst
    {
        get
        {
            // The instance is owned by the ReChargeController module, not created here.
            return Facade.getModuleModel<ReChargeController, ReChargeModel>();
        }
    }

    public ReChargeModel()
    {
        var temp = new List<GiftPakageGoods>();
        var configs = Config.getConfig<GiftPakageConfig>();
        foreach(var item in configs.Values)
        {
            var config = item as GiftPakageConfig;
            var goods = new GiftPakageGoods(config.id);
            // Each package gets new empty SDK and server data objects, so FilterPakageList does
            // not skip it for null data.
            goods.sdkData = new Json_Goods();
            goods.serverData = new GiftServerData();
            temp.Add(goods);
        }
        m_PakageGoods = temp;
    }

    public void TimeOutSetFlag()
    {
		m_CanBuyFlag = false;
        // ResetBuyFlag also removes this timeout, so an early manual reset cancels the pending
        // one.
        SetTimeout.add(BUYPAKAGEINTERVAL, ResetBuyFlag);
    }

    public void ResetBuyFlag()
    {
        m_CanBuyFlag = true;
        SetTimeout.remove(ResetBuyFlag);
    }

    public Json_Goods GetDataWithID(HashSet<string> ids)
    {
        if (m_SDKGoods == null)
            return null;

        for (int i = 0; i < m_SDKGoods.Count; i++)
        {
            Json_Goods item = m_SDKGoods[i];
            // Returns the first SDK goods, in list order, whose id is in the set; returns null
            // when the list is unset or nothing matches.
            if (ids.Contains(item.id))
                return item;
        }
        return null;
    }

    public GiftPakageGoods GetGoodsWithID(string id)
    {
        for (int i = 0; i < m_PakageGoods.Count; i++)
        {
            GiftPakageGoods item = m_PakageGoods[i];
            // Packages without a goodsID never match.
            if (!string.IsNullOrEmpty(item.goodsID) && item.goodsID.Equals(id))
                return item;
        }
        return null;
    }

    public List<GiftPakageGoods> FilterPakageList()
    {
        var temp = new List<GiftPakageGoods>();
        for (int i = 0; i < m_PakageGoods.Count; i++)
        {
            var item =  m_PakageGoods[i];
            if (item.serverData == null || item.sdkData == null)
                continue;

            // Packages with endTime -1 are always kept. Timed ones are kept only after their begin
            // time has passed and before their end: remaining begin -100 and end 3600 is kept,
            // while end -5 is dropped.
            if (item.serverData.endTime != -1)
            {
                var beginTime = STime.getRemainingTime(item.serverData.beginTime);
                var endTime =STime.getRemainingTime(item.serverData.endTime);
                if (beginTime < 0 && endTime > 0)
                {

                }
                else
                {
                    continue;
                }
            }
            temp.Add(item);
        }
        return temp;
    }

    public GiftPakageIconConfig CurIconCfg
    {
        get
        {
            //根据当前时间决定当前图标；
            var dicGiftPakageIcon = Config.getConfig<GiftPakageIconConfig>();
            var curTime = Utils.GetUnixTime();
            // Returns the first config, in dictionary order, whose StartTime to EndTime range
            // contains the current Unix time, with both ends included; returns null if none does.
            foreach (var item in dicGiftPakageIcon.Values)
            {
                var giftPakageIcon = item as GiftPakageIconConfig;
                if (giftPakageIcon.StartTime > curTime)
                    continue;

                if (giftPakageIcon.EndTime < curTime)
                {
                    continue;
                }
                return giftPakageIcon;
            }
            return null;
        }
    }
    public int GetIconShowTips(params object[] args)
    {
        return 0;
    }

    public bool IsVisible()
    {
        return true;
    }
}
