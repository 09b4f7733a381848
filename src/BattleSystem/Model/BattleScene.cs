using System;
using System.Collections.Generic;

namespace BattleSystem
{
	public class BattleEventArgs
	{
		public BattleScene Scene;
		public BattleRole Role;
		public object[] OtherArgs;
		public bool IsCancelDefaultAction;
	}

	/// <summary>
	/// A fight between camp 0 (MyRoles) and camp 1 (EnemyRoles, one group per wave), stepped in fixed
	/// frames of 1/30 s. It ends when one camp is wiped out or the time runs out (camp 0 loses on time, but where
	/// TimeOutHpWins: the side with less HP left), a team fight after its last company; GameOver carries the defeated camp and the stars.
	/// </summary>
	public class BattleScene : GameEvent
	{
		public const double FRAME_TIME = 1.0 / 30;

		public BattleSceneConfig DB;
		public RandomEx Random;
		public BattleDef.eBattleSceneType SceneType;
		public BattleSceneScript SceneScript;
		public BattleRoleData[][][] MyRoles;         // [wave][group][role]
		public BattleRoleData[][][] EnemyRoles;      // [wave][group][role]
		public List<BattleRoleData> GuardRoles = new List<BattleRoleData>();
		public List<BattleRoleData> EnemyGuardRoles = new List<BattleRoleData>();
		public Dictionary<string, BattleRole>[] RolesDic = { new Dictionary<string, BattleRole>(), new Dictionary<string, BattleRole>() };
		public List<BattleRole> AllRoles = new List<BattleRole>();
		public List<Buff> SceneBuff = new List<Buff>();
		public List<BattleDef.BattleRecordCmdData> CmdRecordsList = new List<BattleDef.BattleRecordCmdData>();
		public uint[] AIAutoBattleTypes = { (uint)BattleRoleDef.eAIAutoBattle.Role, (uint)BattleRoleDef.eAIAutoBattle.Auto };   // per camp, eAIAutoBattle bits
		public int[] RoleHitBatterCount = new int[2];          // current hit combo per camp
		public BattleScene SuperSkillScene;
		public BattleScene CooperationSkillScene;
		public int[] MyLikingValue = new int[1];
		public int[] EnemyLikingValue = new int[1];
		public int Frame;
		public double Time;
		public double TimeLimit;
		public int GameOverDefeatCamp = -1;
		public int AllDeadCamp = -1;
		public int Stars;
		public bool IsPauseWaitNextUpdate;
		public bool TimeOutHpWins;           // set by the game for the modes whose time-out the side with more HP left wins
		public ErlArray InitData;
		private bool mInited;
		private bool mSkip;
		private double mAccTime;
		private double mNextWaveTime = -1;
		private double mCompanyTime;         // when my team on the field took it: a team fight's teams each have the time limit
		private int mCompaniesWon;
		private System.IO.StreamWriter mLog;

		public BattleScene() { SceneScript = new BattleSceneScript(this); }

		/// <summary>Puts my team and the first enemy wave on the field (AddRole for each).</summary>
		public void Init()
		{
			if (mInited) return;
			mInited = true;
			for (int w = 0; w < MyRoles.Length && w < 1; w++) Spawn(MyRoles[w], 0);
			if (EnemyRoles.Length > 0) Spawn(EnemyRoles[0], 1);
			SceneScript.RemainingTime = (float)TimeLimit;
			DispatchEvent(BattleDef.eEvent.BattleBuilded, new BattleEventArgs { Scene = this, OtherArgs = new object[0] });
			WriteLog("init " + DB.id + " seed " + Random.InitSeed);
		}

		private void Spawn(BattleRoleData[][] groups, int camp)
		{
			int n = 0;
			foreach (BattleRoleData[] g in groups)
				foreach (BattleRoleData d in g)
				{
					if (d == null) continue;
					BattleRole role = new BattleRole(this, d, camp);
					int row = Math.Max(0, Math.Min(4, d.DB.RolePosType));
					double x = 2 + row * 1.5 + (n % 3) * 0.3;
					role.Pos = new SimpleVector2((float)(camp == 0 ? -x : x), DB.height != null && DB.height.Length > 0 ? DB.height[0] : 0);
					d.NowProps[(int)BattleRoleDef.eRoleProp.Z] = n;
					AddRole(role);
					n++;
				}
		}

		public void AddRole(BattleRole role)
		{
			RolesDic[role.BirthCamp][role.Data.Uid] = role;
			AllRoles.Add(role);
			DispatchRoleEvent(BattleDef.eEvent.AddRole, role);
		}

		public List<BattleRole> GetRoleBySid(string sid)
		{
			List<BattleRole> list = new List<BattleRole>();
			foreach (BattleRole r in AllRoles) if (r.Data.Sid == sid && !r.IsDispose) list.Add(r);
			return list;
		}

		public BattleRole GetRoleByUid(string uid)
		{
			foreach (BattleRole r in AllRoles) if (r.Data.Uid == uid) return r;
			return null;
		}

		public bool IsAutoSuperSkill(int camp)
		{
			return BattleUtils.HexState(AIAutoBattleTypes[camp], (uint)BattleRoleDef.eAIAutoBattle.Auto);
		}

		public void Update(double dt)
		{
			if (!mInited) Init();
			if (GameOverDefeatCamp != -1 || IsDispose) return;
			if (mSkip)
			{
				while (GameOverDefeatCamp == -1 && !IsDispose) Step();
				return;
			}
			if (IsPauseWaitNextUpdate) { IsPauseWaitNextUpdate = false; return; } // the Update that readies the next round steps nothing
			mAccTime += dt;
			while (mAccTime >= FRAME_TIME - 1e-9 && GameOverDefeatCamp == -1 && !IsPauseWaitNextUpdate)
			{
				mAccTime -= FRAME_TIME;
				Step();
			}
		}

		/// <summary>One frame: every role acts in field order, then waves, deaths and the clock are checked.</summary>
		private void Step()
		{
			Frame++;
			Time = Frame * FRAME_TIME;
			if (mNextWaveTime >= 0)
			{
				if (Time >= mNextWaveTime)
				{
					mNextWaveTime = -1;
					SceneScript.CompanyIndex++;
					if (MyRoles.Length > SceneScript.CompanyIndex) // a team fight: my next team takes a cleared field, on its own clock
					{
						foreach (BattleRole r in AllRoles.ToArray()) RemoveRole(r);
						Spawn(MyRoles[SceneScript.CompanyIndex], 0);
						mCompanyTime = Time;
					}
					Spawn(EnemyRoles[SceneScript.CompanyIndex], 1);
					DispatchEvent(BattleDef.eEvent.TeamStart, new BattleEventArgs { Scene = this, OtherArgs = new object[0] }); // the first company's: its battle screen's own, when built
				}
			}
			else
			{
				BattleRole[] roles = AllRoles.ToArray();
				for (int i = 0; i < roles.Length && GameOverDefeatCamp == -1; i++) roles[i].Step(FRAME_TIME);
			}
			// Dead roles leave the field one second after death.
			BattleRole[] all = AllRoles.ToArray();
			foreach (BattleRole r in all)
				if (r.IsDeath && r.DeathTime >= 0 && Time - r.DeathTime >= 1) RemoveRole(r);
			if (GameOverDefeatCamp != -1) return;

			SceneScript.RemainingTime = (float)Math.Max(0, TimeLimit - (Time - mCompanyTime));
			if (TimeLimit > 0 && mNextWaveTime < 0 && Time - mCompanyTime >= TimeLimit)
			{
				int defeatCamp = TimeOutHpWins && HpLeft(0) > HpLeft(1) ? 1 : 0;
				if (LastCompany(defeatCamp)) // the fight ends on time: not a team fight's earlier company
					DispatchEvent(BattleDef.eEvent.GameOverOnTimeShow, new BattleEventArgs { Scene = this, OtherArgs = new object[0] });
				CompanyOver(defeatCamp);
			}
		}

		public void RemoveRole(BattleRole r)
		{
			AllRoles.Remove(r);
			RolesDic[r.BirthCamp].Remove(r.Data.Uid);
			DispatchRoleEvent(BattleDef.eEvent.RoleDispose, r);
			r.Dispose();
		}

		/// <summary>Called after a role lost HP: marks its death and ends the wave or the fight when a side is gone.</summary>
		public void CheckDeath(BattleRole role, BattleRole killer)
		{
			if (!role.IsDeath || role.DeathTime >= 0) return;
			role.DeathTime = Time;
			role.Buff.Clear();
			WriteLog(Frame + " dead " + role.Data.Uid + " by " + (killer != null ? killer.Data.Uid : ""));
			role.DispatchSelfEvent(BattleDef.eEvent.BeKilled, killer);
			DispatchRoleEvent(BattleDef.eEvent.RoleDeath, role, killer);
			if (GameOverDefeatCamp != -1 || mNextWaveTime >= 0 || HasAlive(0) && HasAlive(1)) return; // once a company, its end
			CompanyOver(HasAlive(0) ? 1 : 0);
		}

		/// <summary>A company ends when a side of it is wiped out, or on its time (lost by my side, or where TimeOutHpWins by the
		/// side with less HP left). My lost team ends the fight,
		/// but for a team fight's (my side a team a company): that company is lost and my next team fights.</summary>
		private void CompanyOver(int defeatCamp)
		{
			bool teams = MyRoles.Length > 1;
			if (defeatCamp == 0 && !teams) { GameOver(0); return; }
			// A team fight's script keeps each company's result (its defeated camp). The last one ends the fight, lost by the
			// side that lost the most companies (my side on a tie); one that another follows ends as CompanyEnd (1 won, 2 lost),
			// on which the views ready the next, and TeamEnd; the next raises TeamStart when it takes the field.
			if (defeatCamp == 1) mCompaniesWon++;
			GalaxySceneScript galaxy = SceneScript as GalaxySceneScript;
			if (galaxy != null) galaxy.GameOverCamps = new List<int>(galaxy.GameOverCamps) { defeatCamp }.ToArray();
			if (LastCompany(defeatCamp)) { GameOver(teams && mCompaniesWon * 2 <= SceneScript.CompanyIndex + 1 ? 0 : 1); return; }
			DispatchEvent(BattleDef.eEvent.CompanyEnd, new BattleEventArgs { Scene = this, OtherArgs = new object[] { defeatCamp == 1 ? 1 : 2 } });
			DispatchEvent(BattleDef.eEvent.TeamEnd, new BattleEventArgs { Scene = this, OtherArgs = new object[0] });
			mNextWaveTime = Time + (MyRoles.Length > 1 ? 0 : 1.5); // a team fight's next company comes once its views resume it:
			IsPauseWaitNextUpdate = MyRoles.Length > 1; // on the Update after the one that readies it (whose scene cache clears the field)
		}

		/// <summary>Whether the company on the field, lost by <paramref name="defeatCamp"/>, is the fight's last: the enemies' last wave,
		/// or my last team lost.</summary>
		private bool LastCompany(int defeatCamp)
		{
			int companies = SceneScript.CompanyIndex + 1;
			return companies >= EnemyRoles.Length || defeatCamp == 0 && companies >= MyRoles.Length;
		}

		private bool HasAlive(int camp)
		{
			foreach (BattleRole r in RolesDic[camp].Values) if (!r.IsDeath) return true;
			return false;
		}

		private long HpLeft(int camp)
		{
			long hp = 0;
			foreach (BattleRole r in RolesDic[camp].Values) hp += Math.Max(0, r.Data[BattleRoleDef.eRoleProp.HP]);
			return hp;
		}

		private void GameOver(int defeatCamp)
		{
			GameOverDefeatCamp = defeatCamp;
			AllDeadCamp = defeatCamp;
			int dead = 0;
			foreach (BattleRoleData[][] wave in MyRoles)
				foreach (BattleRoleData[] g in wave)
					foreach (BattleRoleData d in g)
						if (d != null && d[BattleRoleDef.eRoleProp.HP] <= 0) dead++;
			Stars = defeatCamp == 1 ? Math.Max(1, 3 - dead) : 0;
			WriteLog(Frame + " gameover defeat " + defeatCamp + " stars " + Stars);
			CloseLog();
			DispatchEvent(BattleDef.eEvent.GameOver, new BattleEventArgs { Scene = this, OtherArgs = new object[] { defeatCamp, Stars } });
		}

		/// <summary>Runs and records a command (player input, auto switch, story directive) on the current frame.</summary>
		public void ExecuteCmd(BattleDef.BattleCmdDataItem cmd)
		{
			if (cmd == null || GameOverDefeatCamp != -1) return;
			CmdRecordsList.Add(new BattleDef.BattleRecordCmdData { ExecuteFrame = Frame, CmdDataItem = cmd });
			WriteLog(Frame + " cmd " + cmd.RoleUid + " " + (int)cmd.CmdHead + " " + (int)cmd.CmdBody + " " + cmd.Args);
			string[] args = (cmd.Args ?? "").Split(',');
			BattleRole role = GetRoleByUid(cmd.RoleUid);
			switch (cmd.CmdBody)
			{
				case BattleDef.eBattleCmdBody.AutoBattle:
				case BattleDef.eBattleCmdBody.CloseAutoBattle:
				{
					// Args "<camp>,<eAIAutoBattle bits as a number or a name>" sets the camp's mode.
					BattleRoleDef.eAIAutoBattle mode;
					int camp;
					if (args.Length < 2 || !int.TryParse(args[0], out camp) || camp < 0 || camp > 1 || !Enum.TryParse(args[1], out mode)) break;
					if ((mode & BattleRoleDef.eAIAutoBattle.SkipBattle) != 0) { mSkip = true; break; }
					AIAutoBattleTypes[camp] = cmd.CmdBody == BattleDef.eBattleCmdBody.CloseAutoBattle ? AIAutoBattleTypes[camp] & ~(uint)mode : (uint)mode;
					break;
				}
				case BattleDef.eBattleCmdBody.Skip:
				case BattleDef.eBattleCmdBody.EndBattle:
					mSkip = true;
					break;
				case BattleDef.eBattleCmdBody.RoleUseSkill:
				case BattleDef.eBattleCmdBody.RoleUseRage:
				case BattleDef.eBattleCmdBody.SKILL_EXECUTE:
				case BattleDef.eBattleCmdBody.SKILL_EXECUTE_REQ:
				case BattleDef.eBattleCmdBody.ROLE_ACC_USE_SKILL:
				{
					if (role == null || role.IsDeath) break;
					BattleSkillData skill = args[0].Length > 0 ? role.Data.GetSkillData(args[0]) : null;
					if (skill == null) skill = role.Skill.SuperSkill;
					if (skill == null || skill.DB == null || skill.DB.useType == eBattleSkillUseType.NormalAttack) break;
					if (role.Target == null) role.Target = BattleUtils.getNearestEnemy(role);
					role.Skill.UseSkill(skill, true, false, null);
					break;
				}
				case BattleDef.eBattleCmdBody.p_UI_Request:
				{
					// A skill cast from a screen's skill bar (Guard Athena's goddess skills): the role uses it as its own, on its cooldown.
					if (role == null || role.IsDeath) break;
					role.Skill.UseSkill(role.Data.GetSkillData(args[0]) ?? new BattleSkillData(args[0], role.Data.Lv, role.Data), true, false, null);
					break;
				}
				case BattleDef.eBattleCmdBody.Unity_Story_RemoveRole:
					if (role != null) RemoveRole(role);
					break;
				case BattleDef.eBattleCmdBody.Unity_Story_ClearCD:
					if (role != null) role.Skill.CDClear();
					break;
				case BattleDef.eBattleCmdBody.Unity_Story_ChangeAI:
					if (role != null) role.AI.PauseAI(args[0] == "0");
					break;
				case BattleDef.eBattleCmdBody.Unity_Story_ChangeRoleProp:
				{
					BattleRoleDef.eRoleProp prop;
					if (role != null && args.Length > 1 && Enum.TryParse(args[0], out prop))
						role.Data.SetProp(prop, long.Parse(args[1]), null);
					break;
				}
			}
		}

		/// <summary>The command log for the server: short count, then per command frame, head, body, uid, args.</summary>
		public ErlByteArray GetFormatExecuteCmd()
		{
			ByteBuffer buf = new ByteBuffer();
			buf.writeShort(CmdRecordsList.Count);
			foreach (BattleDef.BattleRecordCmdData r in CmdRecordsList)
			{
				buf.writeInt(r.ExecuteFrame);
				buf.writeInt((int)r.CmdDataItem.CmdHead);
				buf.writeInt((int)r.CmdDataItem.CmdBody);
				buf.writeString(r.CmdDataItem.RoleUid);
				buf.writeString(r.CmdDataItem.Args);
			}
			return new ErlByteArray(buf);
		}

		public void DispatchRoleEvent(BattleDef.eEvent ev, BattleRole role, params object[] other)
		{
			DispatchEvent(ev, new BattleEventArgs { Scene = this, Role = role, OtherArgs = other });
		}

		/// <summary>A copy of this fight (same data and seed) that has not started.</summary>
		public BattleScene Clone(bool withEvents)
		{
			return Battle.createBattleScene(InitData);
		}

		public void CreateDebugLogStream(string fileName)
		{
			CloseLog();
			mLog = new System.IO.StreamWriter(fileName, false);
		}

		private void WriteLog(string line) { if (mLog != null) mLog.WriteLine(line); }
		private void CloseLog() { if (mLog != null) { mLog.Flush(); mLog.Dispose(); mLog = null; } }

		public override void Dispose()
		{
			if (IsDispose) return;
			CloseLog();
			// Each role leaves with its RoleDispose, as a dead one does: the game's views and their titles go with the scene.
			foreach (BattleRole r in AllRoles.ToArray()) RemoveRole(r); // which takes it out of AllRoles and RolesDic
			base.Dispose();
		}
	}

	/// <summary>Wave and clock state of a scene.</summary>
	public class BattleSceneScript
	{
		public BattleScene Scene;
		public int CompanyIndex;        // current enemy wave
		public int TeamIndex;
		public float RemainingTime;
		public BattleSceneScript(BattleScene scene) { Scene = scene; }
	}

	public class GalaxySceneScript : BattleSceneScript
	{
		public int CurrentMyLikingValue;
		public int CurrentEnemyLikingValue;
		public int[] GameOverCamps = new int[0];
		public GalaxySceneScript(BattleScene scene) : base(scene) { }
	}

	public class PVPNetGalaxySceneScript : GalaxySceneScript
	{
		public PVPNetGalaxySceneScript(BattleScene scene) : base(scene) { }
	}
}
