/*
 * Holds the topic lottery state filled by TopicLotteryNet: featured heroes, shown rewards,
 * cumulative box thresholds and their rewards, draw costs, counters and claimed thresholds. IsOpen
 * and CheckRed compute their answers from these fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TopicLotteryModel : BaseModel
{
    public static TopicLotteryModel inst
    {
        get
        {
            return Facade.getModuleModel<TopicLotteryController, TopicLotteryModel>();
        }
    }

    public ActivityData ActData;

    /// <summary>
    /// The box lists run in parallel: BoxCount[i] is the draw total that unlocks BoxAward[i], and
    /// GettedCount holds thresholds already claimed.
    /// </summary>
    public List<string> HeroId;
    public List<AwardData> ShowAward;
    public List<List<AwardData>> BoxAward;
    public List<int> BoxCount;
    public int OneLotter;
    public int TenLotter;
    public int OneCost;
    public int TenCost;
    public Def.GoodsResType OneCostType;
    public Def.GoodsResType TenCostType;
    public int FreeTime;
    public int LotteryCount;
    public List<int> GettedCount;
    public int LotteryCountNow;
    public int Nowadayslimitnum;

    public string lottery_id;

    public bool IsOpen
    {
        get
        {
            // With no activity data the lottery counts as closed. Otherwise it is open while now
            // is before startTime + operationTime.
            if (ActData == null)
                return false;

            long time = STime.getNowUnixTime();
            if (ActData.startTime + ActData.operationTime > time)
                return true;
            else
                return false;
        }
    }

    public void GetLotterCost(ErlArray erlary)
    {
        // Element [1] holds the single-draw cost and element [0] the ten-draw cost, in that order.
        ErlArray erlary1 = erlary.Value[1] as ErlArray;
        ErlArray erlary2 = erlary.Value[0] as ErlArray;
        OneLotter = 1;
        TenLotter = 10;
        // A nonzero value at [1] is a money cost. Otherwise the rmb cost is read from [2], so an
        // entry with "0" at [1] and "150" at [2] costs 150 rmb.
        if(erlary1.Value[1].getValueString().ToInt() != 0)
        {
            OneCostType = Def.GoodsResType.money;
            OneCost = erlary1.Value[1].getValueString().ToInt();
        }
        else
        {
            OneCostType = Def.GoodsResType.rmb;
            OneCost = erlary1.Value[2].getValueString().ToInt();
        }
        if (erlary2.Value[1].getValueString().ToInt() != 0)
        {
            TenCostType = Def.GoodsResType.money;
            TenCost = erlary2.Value[1].getValueString().ToInt();
        }
        else
        {
            TenCostType = Def.GoodsResType.rmb;
            TenCost = erlary2.Value[2].getValueString().ToInt();
        }
    }

    public bool CheckRed()
    {
        if (FreeTime > 0)
            return true;
        else
        {
            // True when a free draw remains or when any threshold has been reached but not
            // claimed. For example, LotteryCount 25, BoxCount [10,30] and GettedCount [] gives
            // true because of 10.
            for(int i =0;i<BoxCount.Count;i++)
            {
                if (LotteryCount >= BoxCount[i] && !GettedCount.Contains(BoxCount[i]))
                    return true;
            }
            return false;
        }
    }
}
