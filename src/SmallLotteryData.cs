/*
 * Plain holder for a lottery's box count, drawn awards and box id.
 */
using System.Collections.Generic;

public class SmallLotteryData
{
    //箱子总数
    public int BoxCount;

    //玩家抽出的奖励列表
    public List<CommonSmallLotteryConfig> BoxAwardList = new List<CommonSmallLotteryConfig>();

    public int BoxTruelyId = 0;
}
