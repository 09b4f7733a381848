/*
 * Data row with an ID and three int arrays for cost and money values.
 */
using UnityEngine;

public class GoldPointingConfig : GameConfigData
{
    public string ID;
    public int[] CurrentGPCostCount;
    public int[] BaseMoney;
    public int[] GrowthMoney;
}
