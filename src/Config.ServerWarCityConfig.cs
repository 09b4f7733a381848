/*
 * City row with type, output, time, team cap, protection cooldown, and neighbor and npc ids. It
 * exposes three offset arrays as vectors.
 */
using UnityEngine;

public class ServerWarCityConfig : GameConfigData
{
	public string id;
    public int type;
	public string name;
    public string icon;
	public int output;
	public int time;
	public int maxTeam;
    public float protectCd;
	public string[] neighbor;
	public string[] npc;
    public float[] offset;
    public float[] nameOffset;
    public float[] teamOffset;

    public Vector3 GetOffset()
    {
        // Each offset getter reads indices 0 to 2 without a length check, so each array needs
        // three entries.
        return new Vector3(offset[0],offset[1],offset[2]);
    }

    public Vector3 GetNameOffset()
    {
        return new Vector3(nameOffset[0], nameOffset[1], nameOffset[2]);
    }

    public Vector3 GetTeamOffset()
    {
        return new Vector3(teamOffset[0], teamOffset[1], teamOffset[2]);
    }
}
