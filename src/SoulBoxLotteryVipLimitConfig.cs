/*
 * Row pairing a vip string with an integer count.
 */
using UnityEngine;
public class SoulBoxLotteryVipLimitConfig : GameConfigData
{
    public string vip;
    public int count;
}
