//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Level-up needs as rows of integer tuples.
/// </summary>
public class AdamWarExpConfig : GameConfigData
{    
    ///~1 ID	
	public int id;
    
    ///~40 升级需求	
	public int[][] needs;
}
