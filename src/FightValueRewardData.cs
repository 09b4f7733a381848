/*
 * Activity reward tier with a fight value threshold, its awards and a claimed flag; it starts
 * empty and unclaimed.
 */
using System.Collections.Generic;

public class FightValueRewardData : IActivity
{
    public int id;
    public int fightValue;
    public List<AwardData> giveList;
    public bool get;

    public FightValueRewardData()
    {
        id = 0;
        get = false;
        fightValue = 0;
        giveList = new List<AwardData>();
    }
}
