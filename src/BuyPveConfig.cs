/*
 * Data row pairing a numeric string id with a single cost.
 */
using UnityEngine;

public class BuyPveConfig : GameConfigData
{
    public string id; //id是个整数，序号
    public int cost; //消耗
}
