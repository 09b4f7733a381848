/*
 * Row holding a sid, an integer array, a string and a description.
 */
using UnityEngine;

public class TalentConfig : GameConfigData
{
	public string            sid;
    public int[]             ints;
    public string            str;
    public string            desc;
}
