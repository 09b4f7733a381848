/*
 * Config record pairing a rank range, rankMin to rankMax, with award arrays.
 */
using UnityEngine;

public class CrystalHurtRankRewardConfig : GameConfigData
{
    public string id;
    public int rankMin;
    public int rankMax;
    public int[][] awards;
}
