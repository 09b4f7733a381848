/*
 * Config row for one equip card. PropsUp maps each property key to per-star values, which HomeView
 * reads at Star - 1.
 */
using System.Collections.Generic;
public class RoleEquipCardItemCfg : GameConfigData
{
	public string   id;
	public string   Name;
	public int   Quality;
	public int   Star;
	public int   MaxLv;
	public string   Icon;
	public int[]   FightValue;
    public string[] SkillDesc;
    public string[] SkillUpDesc;
	public Dictionary<string,string[]>   PropsUp;
    public string[] CanUseRoleStr;
    public string[] CanUseRoleSid;
	public int[][]   StarUpCondition;
	public string []   Composes;
}
