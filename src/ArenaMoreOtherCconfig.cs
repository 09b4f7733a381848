//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Arena formation counts, chest cost and opening time.
/// </summary>
public class ArenaMoreOtherCconfig : GameConfigData
{    
    ///~1 ID	
	public string id;
    
    ///~1 同阵营英雄数量	
	public int sameRowHeroCount;
    
    ///~1 前卫英雄数量	
	public int frontRowHeroCount;
    
    ///~1 排轮换出手英雄数量	
	public int firstFrontCount;
    
    ///~1 中卫轮换出手英雄数量	
	public int firstMidCount;
    
    ///~1 后卫轮换出手英雄数量	
	public int firstBackCount;
    
    ///~1 北欧战场-开宝箱消耗的英灵之泉的数量	
	public int OpenBoxCost;
    
    ///~1 北欧战场-开放时间	
	public int funOpenTime;
    
    ///~0 阵型战报配置	
	public string ShowHeroId;
}
