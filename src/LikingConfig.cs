/*
 * Plain data row for a liking group; ChangeId overwrites id with the given string.
 */
using Lorbebex;

public class LikingConfig : GameConfigData, IVariableCfg
{
	public string id;

	public string name;

	public string[] group;

	public string[] items;

	public int[] coefficient;

	public void ChangeId(string sid)
	{
		this.id = sid;
	}
}
