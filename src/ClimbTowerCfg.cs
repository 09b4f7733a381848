//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Generic key-value row holding both string and int slots.
/// </summary>
public class ClimbTowerCfg : GameConfigData
{
    ///~3 唯一ID	
	public string id;

    ///~7 String值	
	public string valStr;
    
    ///~7 Int值	
	public int valInt;
}
