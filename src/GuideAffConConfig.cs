//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Guide trigger type with parameter rows.
/// </summary>
public class GuideAffConConfig : GameConfigData
{    
    ///~8 唯一标识	
	public string id;

    ///~8 对应类型	
	public int type;
    
    ///~128 参数	
	public string[][] con;

    ///~8 引导条件描述	
	public string desc;
}
