/*
 * Plain data records filled from the game config tables for this feature: boss levels, help text,
 * level bosses, main levels, rank rewards, star rewards and system values. Each award field is an
 * array of string arrays; the views pass each inner array to Utils.FormatCfgAward to build one
 * reward.
 */
using UnityEngine;

public class FetterRoadBossLvCfg : GameConfigData
{
	public string id;

	public string name;

	public string name1;

	public int star;

	public string tex;

	public int[] offset;

	public string bossDesc;

	public string[] lockConditionDesc;

	public string[] passConditionDesc;

	public string[][] awards;

	public string[] bossSkillId;

	public string[][] lockCondition;
}
public class FetterRoadHelpCfg : GameConfigData
{
	public string id;

	public string desc;

	/// <summary>
	/// Only the key "desc" returns a value. Any other key, including null, returns null.
	/// </summary>
	public override string Get(string key)
	{
		string result;
		if (key != null)
		{
			if (key == "desc")
			{
				result = this.desc;
				return result;
			}
		}
		result = null;
		return result;
	}
}
public class FetterRoadLevelBossCfg : GameConfigData
{
	public string id;

	public string name;

	public string tex;

	public string[] bossId;

	public int[] offset;

	public float size;
}
public class FetterRoadMainLevelCfg : GameConfigData
{
	public string id;

	public string name;

	public string tex;

	public string[] levelId;

	public int state;
}
public class FetterRoadRankAwardCfg : GameConfigData
{
	public string id;

	public int type;

	public string panel;

	public int rank;

	public string rankdes;

	public string title;

	public string[][] awards;
}
public class FetterRoadStarAwardCfg : GameConfigData
{
	public string id;

	public int num;

	public string[][] awards;
}
public class FetterRoadSystemCfg : GameConfigData
{
	public string id;

	public string content;
}
