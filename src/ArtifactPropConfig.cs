//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Property name and value pairs.
/// </summary>
public class ArtifactPropConfig : GameConfigData
{    
    ///~1 所需属性表id	
	public string id;
    
    ///~111 所需属性表变量名、变量值	
	public string[][] props;
}
