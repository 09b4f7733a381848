/*
 * Progress stage row with name, progress value, min and max, icon and open ids.
 */
using UnityEngine;

public class SnowmanProgressConfig : GameConfigData
{
	public string id;
	public string name;
	public int progress;
	public int min;
	public int max;
	public string icon;
	public string[] open;
}
