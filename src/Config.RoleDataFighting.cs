/*
 * Row pairing an id with a single float value v.
 */
using UnityEngine;

public class RoleDataFighting : GameConfigData 
{
	public string id;
	public float v;
}
