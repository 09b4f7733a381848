/*
 * Boss row with name, role sid, buff, neighbor, size, camera size, offset, time and background
 * path.
 */
using UnityEngine;

/// <summary>
/// 服务器战大boss配置
/// </summary>
public class ServerWarBossConfig:GameConfigData
{
	public string id;
	public string name;
    public string roleSid;
    public string buff;
	public string neighbor;
    public int[] size;
    public float camSize;
    public float[] offset;
    public int time;
    public string bgPath;
}
