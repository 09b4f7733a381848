/*
 * Level row whose scene checks read BattleSceneManager.inst.LevelDB, whichever instance they are
 * called on. IsAutoFightScene and IsNetPVPScene test that level's type against fixed sets of scene
 * types, emPassType turns emType into a list of LevelPassType without repeats, and ChangeId
 * replaces id.
 */
using System;
using System.Collections.Generic;
using Lorbebex;

public class LevelConfig : GameConfigData, IVariableCfg
{
	public string id;

	public string nextId;

	public string extId;

	public string chapterId;

	public string name;

	public string icon;

	public string desc;

	public float levelArrwosUISize;

	public int monsterLv;

	public Def.eSceneType type;

	public string cType;

	public string modelResBg;

	public string modelRes;

	public string miniMap;

	public string music;

	public float time;

	public int maxLv;

	public int maxStar;

	public int maxTimes;

	public int maxResetTimes;

	public int strength;

	public string[] helperSids;

	public string[] starCondition;

	public string[] awards;

	public string[] showEnemys;

	public string showBoss;

	public List<object> enemys;

	public string[] inBattleRoleIds;

	public string[][] passLevelCondition;

	public string[] emPassCondition;

	public int[] emType;

	public string[] emLimitData;

	public bool IsAutoFightScene
	{
		get
		{
			// The type comes from the level held by BattleSceneManager, not from this object's own
			// type field, so the result changes with whatever level is loaded there.
			Def.eSceneType type = BattleSceneManager.inst.LevelDB.type;
			bool result;
			// Listed types return true straight away; any other type falls through to the single
			// SpaceTimeBattle2 test below.
			switch (type)
			{
			case Def.eSceneType.PVP:
			case Def.eSceneType.SHARASOJYU:
			case Def.eSceneType.Galaxy:
			case Def.eSceneType.GuildFight:
			case Def.eSceneType.GuildDefinitely:
			case Def.eSceneType.HonourWar_Sifting:
			case Def.eSceneType.HonourWar_Finals:
			case Def.eSceneType.ServerWar:
			case Def.eSceneType.TeamServerWarGroup:
			case Def.eSceneType.TeamServerWarFinal:
			case Def.eSceneType.Relic:
				result = true;
				return result;
			}
			// E.g. PVP returns true in the switch, SpaceTimeBattle2 returns true here, and
			// GalaxyRTPVP returns false.
			result = (type == Def.eSceneType.SpaceTimeBattle2);
			return result;
		}
	}

	public bool IsNetPVPScene
	{
		get
		{
			// True only for the four networked PVP types listed; GalaxyRTPVP, for instance, is
			// false in IsAutoFightScene but true here.
			return BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GalaxyRTPVP || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetMult || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetSolo;
		}
	}

	public List<LevelPassType> emPassType
	{
		get
		{
			// A new list is built on each read, so changing it leaves emType untouched.
			List<LevelPassType> list = new List<LevelPassType>();
			// emType must not be null; an empty array gives an empty list.
			if (this.emType.Length != 0)
			{
				int num = 0;
				while (num < this.emType.Length)
				{
					LevelPassType levelPassType = (LevelPassType)this.emType[num];
					// Keeps first-seen order and drops repeats: emType {2,1,2} yields the
					// LevelPassType values for 2 then 1. Integers are cast with no range check.
					if (!list.Contains(levelPassType))
					{
						list.Add(levelPassType);
					}
					num++;
				}
			}
			return list;
		}
	}

	public void ChangeId(string sid)
	{
		this.id = sid;
	}
}
