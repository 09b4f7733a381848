/*
 * Recharge product row. Most values, including rate and amount, are kept as strings, while type,
 * giftCount and groomType are ints.
 */
using UnityEngine;

public class ReChargeConfig : GameConfigData
{
    public string id;
    public string name;
    public string rate;
    public string amount;
    public string desc1;
    public string desc2;
    public string firstDouble;
    public string visible;
    public string chargedVisible;
    public int type;
    public int giftCount;
    public int groomType;//类型 1 礼包 2 月卡 3 战斗通行证
}
