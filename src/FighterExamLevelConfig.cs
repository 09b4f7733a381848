//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Exam level; nextId chains levels, and awards align with monsters.
/// </summary>
public class FighterExamLevelConfig : GameConfigData, IVariableCfg
{    
    ///~4 唯一标识	
	public string id;

    ///~2 下一关id	
	public string nextId;

    ///~2 关卡名字	
	public string[] name;

    ///~1 当前可以挑战的次数	
	public int failCount;

    ///~1 免费次数	
	public int freeCount;
    
    ///~11 钻石消耗	
	public int[] RmbArr;

    ///~1 挑战条件	
	public string condition;

    ///~2 战斗方式(1:自动,2:手动)	
	public string style;
    
    ///~3 boss配置id	
	public string bossId;
    
    ///~3 地图背景	
	public string bgPath;

    ///~2 前置条件类型	
	public int conType;

    ///~2 前置条件数值	
	public int conData;
    
    ///~78 关卡怪物信息	
	public string[] monsters;
    
    ///~78 关卡奖励信息	
	public string[][] awards;

    ///~5 战斗场景id	
	public string sceneId;

    ///c 跳过战斗提示	
	public string skipTips;

    /// <summary>
    /// Replaces the row id with the given sid.
    /// </summary>
    public void ChangeId(string sid)
    {
        id = sid;
    }
}
