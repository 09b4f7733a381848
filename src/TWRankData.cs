/// <summary>
/// 三界论剑界面玩家信息数据
/// </summary>
public class TwRankData
{
	public int rank;
	public string uid;
	public string iconId;
	public string name;
	public string serverName;
	public int lv;
	public int vip;
	public int peakPwoer;
	public int fightNum;
	public int winNum;
	/// <summary>
	/// The win rate is held as a string, unlike the integer counts, so it is shown as given.
	/// </summary>
	public string winpercent;
	public int integral;
}
