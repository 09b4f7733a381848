/// <summary>
/// A plain rank entry: a player's level, rank, vip, count, id, icon and name.
/// </summary>
public class FishingRankData
{
    public int lv;
    public int rank;
    public int vip;
    public int count;
    public string Uid;
    public string icon;
    public string name;
}
