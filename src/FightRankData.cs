/*
 * Rank-band award data for activities, plus a holder for an activity rank list, the player's own
 * entry, the band awards and a last refresh time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightRankData : IActivity
{
    public int id;
    public int rankStart;
    public int rankEnd;
    public AwardData[] awards;

    public string getRankRange()
    {
        string rangestr = rankStart.ToString();
        // A single rank shows as one number, such as 5; a band shows as "3~10".
        if (rankStart == rankEnd)
        {
            rangestr = rankStart.ToString();
        }
        else
        {
            rangestr = rankStart + "~" + rankEnd;
        }
        return rangestr;
    }
}

public class ActRankDataInfo
{
    public ActRankData MyRankData;
    public List<ActRankData> ActRankDatas = new List<ActRankData>();
    public string CollectPropId;
    public List<FightRankData> RankAwardInfos = new List<FightRankData>();
    public DateTime LastRefreshTime = new DateTime(1970, 1, 1);
}
