/*
 * Holds one season reward row: a rankLevel and its awards, each config int array converted to
 * AwardData in array order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrystalSeasonRewardInfo {
    public int rankLevel;
    public List<AwardData> awardList = new List<AwardData>();
    public CrystalSeasonRewardInfo(int rankLevel, int[][] awards)
    {
        this.rankLevel = rankLevel;
        for (int i = 0; i < awards.Length; i++)
        {
            awardList.Add( Utils.FormatCfgAward( awards[i] ) ); 
        }

    }
}
