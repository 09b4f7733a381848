using System;
using System.Collections.Generic;

namespace BattleSystem
{
	/// <summary>
	/// Entry of the battle system. A battle message (ErlArray) is:
	/// [0] level id (= BattleSceneConfig id), [1] random seed,
	/// [2] my roles: list of [uid, sid, lv, star, stage, skin] (or "uid,sid,lv,star,stage,skin"),
	/// [3] optional enemy waves: list of waves, each a list of role entries; when missing or empty the
	///     waves come from BattleSceneConfig.enemys at BattleSceneConfig.enemyLv.
	/// </summary>
	public static class Battle
	{
		public static bool IsInit { get; private set; }

		public static void initSystem()
		{
			IsInit = true;
		}

		public static BattleScene createBattleScene(ErlArray msg)
		{
			string levelId = msg.Value[0].getValueString();
			BattleScene scene = new BattleScene();
			scene.InitData = msg;
			scene.DB = (Config.contains<BattleSceneConfig>(levelId) ? Config.get<BattleSceneConfig>(levelId) : null) ?? new BattleSceneConfig { id = levelId, width = new float[] { -8, 8 }, height = new float[] { 0, 4 }, time = 90, enemys = new string[0][] };
			int seed = msg.Value.Length > 1 ? StrToInt(msg.Value[1].getValueString()) : 0;
			scene.Random = new RandomEx(seed);
			scene.TimeLimit = scene.DB.time > 0 ? scene.DB.time : 90;
			if (scene.DB.type == eSceneType.GALAXY_RT_PVP) scene.SceneScript = new PVPNetGalaxySceneScript(scene); // the galaxy views read its liking values
			else if (scene.DB.type == eSceneType.GALAXY) scene.SceneScript = new GalaxySceneScript(scene); // as the galaxy battle's team fight view does

			ErlArray teams = msg.Value.Length > 2 ? msg.Value[2] as ErlArray : null;
			if (teams != null && teams.Value.Length > 0 && teams.Value[0] is ErlList) // a team fight: my side a company a team
			{
				scene.MyRoles = new BattleRoleData[teams.Value.Length][][];
				for (int i = 0; i < teams.Value.Length; i++) scene.MyRoles[i] = new BattleRoleData[][] { ParseRoles(teams.Value[i], 1).ToArray() };
			}
			else
			{
				List<BattleRoleData> mine = msg.Value.Length > 2 ? ParseRoles(msg.Value[2], 1) : new List<BattleRoleData>();
				scene.MyRoles = new BattleRoleData[][][] { new BattleRoleData[][] { mine.ToArray() } };
			}

			List<BattleRoleData[][]> waves = new List<BattleRoleData[][]>();
			ErlArray enemyArr = msg.Value.Length > 3 ? msg.Value[3] as ErlArray : null;
			if (enemyArr != null && enemyArr.Value.Length > 0)
			{
				foreach (ErlType w in enemyArr.Value) waves.Add(new BattleRoleData[][] { ParseRoles(w, 1).ToArray() });
			}
			else
			{
				int lv = Math.Max(1, scene.DB.enemyLv);
				string[][] cfg = scene.DB.enemys ?? new string[0][];
				for (int w = 0; w < cfg.Length; w++)
				{
					List<BattleRoleData> list = new List<BattleRoleData>();
					for (int i = 0; i < cfg[w].Length; i++)
					{
						BattleRoleData d = CreateRoleData(cfg[w][i], "e" + w + "_" + i, lv, 0, 0, "");
						if (d == null) continue;
						if (scene.DB.enemyRate > 0)
						{
							long hp = Math.Max(1, d.NowProps[(int)BattleRoleDef.eRoleProp.MaxHP] * scene.DB.enemyRate / 100);
							d.NowProps[(int)BattleRoleDef.eRoleProp.MaxHP] = d.NowProps[(int)BattleRoleDef.eRoleProp.HP] = hp;
							d.NowProps[(int)BattleRoleDef.eRoleProp.ATK] = d.NowProps[(int)BattleRoleDef.eRoleProp.ATK] * scene.DB.enemyRate / 100;
						}
						list.Add(d);
					}
					waves.Add(new BattleRoleData[][] { list.ToArray() });
				}
			}
			scene.EnemyRoles = waves.ToArray();
			return scene;
		}

		private static List<BattleRoleData> ParseRoles(ErlType t, int defLv)
		{
			List<BattleRoleData> list = new List<BattleRoleData>();
			ErlArray arr = t as ErlArray;
			if (arr == null) return list;
			foreach (ErlType e in arr.Value)
			{
				string[] f;
				ErlArray ea = e as ErlArray;
				if (ea != null)
				{
					f = new string[ea.Value.Length];
					for (int i = 0; i < f.Length; i++) f[i] = ea.Value[i].getValueString();
				}
				else f = e.getValueString().Split(',');
				if (f.Length < 2) continue;
				BattleRoleData d = CreateRoleData(f[1], f[0], f.Length > 2 ? StrToInt(f[2]) : defLv, f.Length > 3 ? StrToInt(f[3]) : 0,
					f.Length > 4 ? StrToInt(f[4]) : 0, f.Length > 5 ? f[5] : "");
				if (d != null) list.Add(d);
			}
			return list;
		}

		/// <summary>A role from its BattleRoleConfig row; null when the sid has no row.</summary>
		public static BattleRoleData CreateRoleData(string sid, string uid, int lv, int star, int stage, string skin)
		{
			BattleRoleConfig db = Config.contains<BattleRoleConfig>(sid) ? Config.get<BattleRoleConfig>(sid) : null;
			if (db == null) return null;
			BattleRoleData d = new BattleRoleData(db, uid);
			d.Lv = Math.Max(1, lv);
			d.Star = star;
			d.Stage = stage;
			d.Skin = skin ?? "";
			d.SetupProps();
			return d;
		}

		private static int StrToInt(string s)
		{
			int v;
			return int.TryParse(s, out v) ? v : 0;
		}
	}

	public static class BattleSystemConfig
	{
		public const string VERSION = "109";
		public static string GetBattleVersion() { return VERSION; }
	}
}
