/*
 * Plain record holding a result flag (false by default), integral, fight and win counts, a rank
 * and awards.
 */
using System.Collections.Generic;
/// <summary>
/// 三界论剑上周排名数据
/// </summary>
public class TwWeekData
{
	public bool Result = false;
	public int Integral;
	public int FightNum;
	public int WinNum;
	public int LastRank;  
	public List<AwardData> Awards;
}
