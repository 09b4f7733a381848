/// <summary>
/// Holds leaderboard rows. RankData carries one player's rank, profile, power, damage, arena ranks,
/// friend and black-list flags, rank change and server name. RankUnionData, ActRankData and
/// RankArmyLevelData hold smaller rows for unions with activeness, players with points, and army
/// levels.
/// </summary>
public class RankData
{
    public string userId;
	public int rank;

	public string userName;

    public int userIcon;

    public int userLv;

    public int power;

    public int arenaPower;

    public long hurt;

	public int emigratedStar;
	public string unionName;
	public int lastArenaRank;
	public int myArenaRank;
	public int myTomArenaRank;//六龙历险记

    public bool isFriend;

    public int applyFriendState = -1;

    public bool isBlack = false;

    public int vip;

    public bool isWin;

    public int changeRank = 0;

    public long beforeFightTime;

    public string vedioID;

	public string ServerName;       //服务器组争霸榜

}
public class RankUnionData
{
	public string UID;
	public int rank;
	public int icon;
	public string name;
	public int activeness;
}
public class ActRankData
{
    public string userUid;
    public int rank;
    public string name;
    public long points;

}
public class RankArmyLevelData
{
    public string uid;
    public string name;
    public int lv;
    public int rank;
    public string icon;
    public int level;
    public int point;
}
