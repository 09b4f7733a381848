/*
 * Welfare tier with a condition, awards and a claimed flag that SetStage sets.
 */
using System.Collections.Generic;

public class WelfareData
{
	public int id;	//编号
	public bool isGet;	//true已领取
	public int condition;
	public List<AwardData> awars;
	public void SetStage()
	{
		isGet = true;
	}
}
