/*
 * Boss city row pairing an id with a neighbor string.
 */
using UnityEngine;

/// <summary>
/// 服务器战大boss城市配置
/// </summary>
public class ServerWarBossCityConfig:GameConfigData
{
	public string id;
	public string neighbor;
}
