//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Temple area; posArr runs in parallel with templeIds.
/// </summary>
public class FeteAreaConfig : GameConfigData,IVariableCfg
{    
    ///~3 唯一标识	
	public string id;
    
    ///~35 神殿ID	
	public string[] templeIds;

    ///~3 开放等级	
	public int limitLv;
    
    ///~35 神殿位置	
	public Vector3[] posArr;
    
    /// <summary>
    /// Replaces the row id with the given sid.
    /// </summary>
    public void ChangeId(string sid)
    {
        id = sid;
    }
}
