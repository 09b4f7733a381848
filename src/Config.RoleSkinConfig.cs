/*
 * Skin row tying a role sid to display and model names, an active value, and cost and property
 * tables.
 */
using UnityEngine;

public class RoleSkinConfig : GameConfigData
{
    public string id;
	public string roleSid;
    public string name;
    public string bagShow;
    public string roleShow;
    public float[] roleShowOffset;
    public string modelName;
    public int active;
    public string[][] cost;
    public string[][] prop;
    public string des;

    public Vector3 RoleShowOffset
    {
        get
        {
            // An empty offset array gives the origin; otherwise at least three entries are read.
            if (roleShowOffset.Length == 0) return Vector3.zero;
            return (new Vector3(roleShowOffset[0], roleShowOffset[1], roleShowOffset[2]));
        }        
    }
}
