/*
 * Plain data row for a maze type: maze sids, recommended heroes, awards, open time, force type,
 * allowed sexes and reset costs; ChangeId writes the given id into SID.
 */
using Lorbebex;

public class MazeTypeConfig : GameConfigData, IVariableCfg
{
	public string SID;

	public string Name;

	public string Icon;

	public string[] MazeSidArray;

	public string[] RecommendHeros;

	public string[] AwardArray;

	public int[] OpenTimeCheck;

	public string OpenTime;

	public int ForceType;

	public string Des;

	public int[] AllowSex;

	public int[] BuyResetCost;

	public void ChangeId(string id)
	{
		this.SID = id;
	}
}
