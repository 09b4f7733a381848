//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Floors lists ClimbTowerFloorCfg ids from bottom to top.
/// </summary>
public class ClimbTowerModeCfg : GameConfigData
{    
    ///~ 0:圣殿之巅; 1:北欧神域; 2:奥林匹克圣域; 3:巨神圣域; 以上唯一ID	
	public string id;
    
    ///~35 数组表示从底层到顶层id; 对应ClimbTowerFloorCfg表层数id	
	public string[] Floors;
}
