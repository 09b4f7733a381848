//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Description chosen by veteran level and VIP range.
/// </summary>
public class AthenaFightDesConfig : GameConfigData
{    
    ///~12 唯一性标识	
	public int id;
    
    ///~12 对应老兵的等级范围	
	public int[] lv;
    
    ///~12 对应主角VIP等级范围	
	public int[] VipLv;

    ///~12 描述	
	public string Des;
}
