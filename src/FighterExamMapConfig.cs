//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Exam map listing its levels and pass awards.
/// </summary>
public class FighterExamMapConfig : GameConfigData, IVariableCfg
{    
    ///~1 唯一标识	
	public string id;
    
    ///~5 关卡	
	public string[] levels;
    
    ///~5 通关奖励	
	public string[][] awards;

    ///~1 扫荡奖励	
	public int sweep;

     /// <summary>
     /// Replaces the row id with the given sid.
     /// </summary>
     public void ChangeId(string sid)
    {
        id = sid;
    }
}
