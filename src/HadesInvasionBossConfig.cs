/*
 * Plain data row for a boss: awards, recommended roles, property tables, buff ids and kill award
 * tables.
 */
using Lorbebex;

public class HadesInvasionBossConfig : GameConfigData
{
	public string id;

	public string name;

	public string desc;

	public string[] awards;

	public string sid;

	public string icon;

	public string grayIcon;

	public string[] recommendRoles;

	public string[][] fixProp;

	public string[][] percentProp;

	public string[] buffs;

	public string[][] killAwards;
}
