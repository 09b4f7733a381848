//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Property bonus rows for star levels 1 to 5.
/// </summary>
public class AltarActivationPropConfig : GameConfigData
{
    ///~1 唯一标识	
	public int id;
	
    ///~309 1星级属性加成	
	public string[][] star1;
	
    ///~309 2星级属性加成	
	public string[][] star2;
	
    ///~309 3星级属性加成	
	public string[][] star3;
	
    ///~309 4星级属性加成	
	public string[][] star4;
	
    ///~309 5星级属性加成	
	public string[][] star5;
}
