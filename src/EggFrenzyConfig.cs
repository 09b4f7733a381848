//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// One egg reward slot; loss holds its drop weight as an integer.
/// </summary>
public class EggFrenzyConfig : GameConfigData
{
    ///v 唯一标识	
	public string id;
    
    ///v 物品类型	
	public int awardType;
    
    ///v 物品图标	
	public string icon;
    
    ///v 物品数量	
	public int value;
    
    ///v 物品名字	
	public string awardName;
    
    ///v 物品获取概率	
	public int loss;
}
