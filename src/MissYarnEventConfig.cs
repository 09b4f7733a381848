/*
 * Plain data row keyed by type, with name, tips, description, icon and title path.
 */
using Lorbebex;

public class MissYarnEventConfig : GameConfigData
{
	public string type;

	public string name;

	public string tips;

	public string desc;

	public string icon;

	public string titlePath;
}
