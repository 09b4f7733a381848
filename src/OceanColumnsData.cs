/*
 * Plain ranking records: a player rank entry with time and combo, awards tied to an id and a times
 * count, and awards for a rank range from minRank to maxRank.
 */
using System.Collections.Generic;

public class OceanColumnsRankData
{
    public string uid;
    public string name;
    public string icon;
    public int lv;
    public int vip;
    public int rank;
    public int time;
    public int combo;
}

public class OceanColumnsClickAwardData
{
    public string id;
    public int times;
    public List<AwardData> awards = new List<AwardData>();
}

public class OceanColumnsRankAwardData
{
    public int minRank;
    public int maxRank;
    public List<AwardData> awards = new List<AwardData>();
}
