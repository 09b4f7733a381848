/*
 * Plain data row keyed by a type string, with name, tips and icon.
 */
using Lorbebex;

public class MissYarnBuffConfig : GameConfigData
{
	public string type;

	public string name;

	public string tips;

	public string icon;
}
