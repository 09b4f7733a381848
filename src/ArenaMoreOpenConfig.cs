//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Info packs schedule values by position; getMultiInfo unpacks them.
/// </summary>
public class ArenaMoreOpenConfig : GameConfigData
{    
    ///~1 ID	
	public string id;

    ///~6 活动信息	
	public int[] Info;

    /// <summary>
    /// index is ignored; Info must hold at least five entries or this throws.
    /// </summary>
    public MultiArenaInfo getMultiInfo(int index)
    {
        MultiArenaInfo data = new MultiArenaInfo();
        data.startTime = Info[0];
        data.continuousDays = Info[1];
        // The row holds five values, so dailyCaculatTime and endTime both read Info[2].
        data.dailyCaculatTime = Info[2];
        data.endTime = Info[2];
        data.freeTime = Info[3];
        data.freeRefreshTime = Info[4];
        return data;
    }
}

//数据结构体，
public class MultiArenaInfo
{
    public int startTime;	        //活动开启时间，开服多少天
    public int continuousDays;	    //活动持续时间，多少天
    public int dailyCaculatTime;	//战力每日0点计算的时间
    public int endTime;	            //比武每日结束时间
    public int freeTime;	        //每次发多少免费次数
    public int freeRefreshTime;     //免费刷新次数间隔时间（分钟）
}
