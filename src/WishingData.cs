/*
 * Daily wishing state. AddAodayIntegral adds increment to todayIntegral, and AddWishingItem
 * records a wish and subtracts consume from todayIntegral.
 */
using System;
using System.Collections.Generic;

public class WishingData
{
    //是否可抽取
    public int fnOpenLv;
    //消费元宝,为 0 时免费
    public int consume;
    //免费
    public bool isCanGet;
    //消费积分
    public int todayIntegral;
    //今日可抽取(类型+ID:数量)
    public List<AwardData> canWishing;
    //增加积分
    public int increment;
    //最大数量
    public int maxWishingCount = 5;
    //今日已抽
    public List<AwardData> todayWishing;
    //可领列表
    public List<AwardData> canGetAward;
    //跳转
    public string jumpCmd;
    //最后领取时间
    public DateTime LastGeTime;

    public void AddAodayIntegral()
    {
        todayIntegral += increment;
    }


    public void AddWishingItem(AwardData data)
    {
        // todayWishing must be set before this is called, because the constructor leaves every
        // list null.
        todayWishing.Add(data);
        todayIntegral -= consume;
    }

    public WishingData()
    {
    }
}
