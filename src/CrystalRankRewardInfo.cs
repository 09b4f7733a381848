/*
 * Holds one rank reward row: the rankLevel it belongs to, its level within that rank, and its
 * awards converted from config int arrays in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrystalRankRewardInfo
{
    public int rankLevel;
    public int level;
    public List<AwardData> awardList = new List<AwardData>();
    public CrystalRankRewardInfo(int rankLevel,int level, int[][] awards)
    {
        this.rankLevel = rankLevel;
        this.level = level;
        for (int i = 0; i < awards.Length; i++)
        {
            awardList.Add(Utils.FormatCfgAward(awards[i]));
        }
    }
}
