/*
 * Buff row with name, icon and description text.
 */
using UnityEngine;

public class ServerWarBuffConfig:GameConfigData
{
	public string id;
	public string name;
    public string icon;
    public string desc;
}
