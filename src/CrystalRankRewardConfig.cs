/*
 * Config record tying a rank level, level and score range to award arrays.
 */
using UnityEngine;

public class CrystalRankRewardConfig : GameConfigData
{
    public string id;
    public int rankLevel;
    public int level;
    public int minScore;
    public int maxScore;
    public int[][] awards;
}
