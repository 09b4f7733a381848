/*
 * Plain data row for a skill keyed by type, with text, icon, need and open values.
 */
using Lorbebex;

public class MissYarnSkillConfig : GameConfigData
{
	public string type;

	public string name;

	public string tips;

	public string icon;

	public int need;

	public int open;
}
