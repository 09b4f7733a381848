//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Path to the guide cutscene resource.
/// </summary>
public class GuideCGConfig : GameConfigData
{    
    ///~29 唯一标识	
	public string id;

    ///~29 资源路径	
	public string res;

}
