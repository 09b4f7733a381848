/*
 * Holds double-activity counts: two discount counters and two level-keyed dictionaries of
 * accumulated double counts.
 */
using System.Collections.Generic;

//双倍活动返回
public class DoubleActivityData
{
    public int goldPointCount; // 点金优惠次数
    public int pveCount; // pve优惠次数
    public Dictionary<int, int> goldPointDoubles = new Dictionary<int, int>();// 变成级别累计点金双倍次数
    public Dictionary<int, int> buyPveDoubles= new Dictionary<int, int>();// 变成级别累计购买pve奖励双倍次数
}
