/*
 * Plain data row naming one entry with an array of ssids.
 */
using Lorbebex;

public class NebulaConfig : GameConfigData
{
	public string id;

	public string name;

	public string[] ssids;
}
