/*
 * Holds one hurt reward row: a minLevel to maxLevel range and its awards, each config int array
 * turned into AwardData by Utils.FormatCfgAward in array order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrystalHurtRewardInfo {
    public int minLevel;
    public int maxLevel;
    public List<AwardData> awardList = new List<AwardData>();
    public CrystalHurtRewardInfo(int minLevel, int maxLevel, int[][] awards)
    {
        this.minLevel = minLevel;
        this.maxLevel = maxLevel;
        for (int i = 0; i < awards.Length; i++)
        {
            awardList.Add( Utils.FormatCfgAward( awards[i] ) );
        }
    }
}
