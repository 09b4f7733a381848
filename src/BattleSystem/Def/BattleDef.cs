/*
 * Declares the codes and small records that battle code passes around: events, command heads and
 * bodies, team and camp indices, result values, number-tip kinds, and skill and scene kinds.
 * Several enums give one value more than one name, so code using different names still compares
 * equal. A BattleCmdDataItem carries one command, and BattleRecordCmdData pairs it with the frame
 * it ran on.
 */
using System.Collections.Generic;

namespace BattleSystem
{
	/// <summary>Battle events, command codes and command records shared by the battle scene and its callers.</summary>
	public static class BattleDef
	{
		// Events a BattleScene (or its roles/bullets) dispatches; args[0] is always a BattleEventArgs.
		// Names used by different callers for the same moment share one value.
		public enum eEvent
		{
			/// <summary>
			/// Members are numbered in order from 0 (AddRole = 0, RoleDispose = 1, ...). Inserting
			/// a name shifts the numbers of every later member, and each synonym keeps the value of
			/// the name it aliases.
			/// </summary>
			AddRole, RoleDispose, RoleDeath, RoleHitEnemy, RoleUseSkill, RoleChangeProp, RoleHpChange,
			RoleSuperSkillBegin, RoleSuperSkillEnd, RoleRandomNormalSkillActionEnd, RoleRandomNormalSkill_SingleActionEnd_Tigger,
			CloseUpView, GameOver, GameOverOnTimeShow, CompanyEnd, BattleLog, BattleErrorLog,
			AddBuff, DisposeBuff, TriggerBuff, AddBullet, DisposeBullet, AddItem, PickupItem, BeHit, BeHeal, BeHitDodge, BeHitImmunity,
			BattleBuilded, BattleTeamEnd, TeamStart, TeamEnd, CompanyCountDownEnd, BossAppear, BossBegin, BossDead, SkillActionEnd,
			SkillActionBreak, SkillDone, SkillStop, UseSkillEnd, RoleSkillingEnd, MoveStart, MoveEnd, Relive, RoleDamageBack, RoleBlood,
			BattleRoleCombatPower, KillCountCharnge, ChangeRoleModel, DisplayActionHit, ApparentDeath, AddNewStatus, BattleBoutBegin,
			BattleBoutEnd, BattleSystemAction, BeHitRecover, BeHitRecovering, DispatchDataUpdate, DropStart, DropEnd, JumpStart,
			EliminateTarget, EndStorySystem, MainRoleBeHit2, OnOtherSkillEnd, PlayOtherSkillEnd, ROLecameraStartMove, ROLecameraEndMove,
			Recover, ShowSuperSkillPropertyChange, SkillStoryClose, SkillTimetreeStop, StoryCameraLookAtRole, SubStituteCompanyStart,
			SubStituteRole, SuperSkillComplete, ON_ATTACK_SKILL_HIT_BEFORE, ON_COMPANY_START, ON_COMPANY_TIMEOUT, ON_SKILL_PLAYING_SUCCESS,
			// synonyms
			ADD = AddRole, DISPOSE = RoleDispose, RemoveRole = RoleDispose, ROLE_DEAD = RoleDeath, RoleDie = RoleDeath, BeKilled = RoleDeath,
			/// <summary>
			/// The attacker's side and the target's side stay apart: Hit and HitEnemy equal
			/// RoleHitEnemy, while Hurt and OnBeHit equal BeHit.
			/// </summary>
			Hit = RoleHitEnemy, HitEnemy = RoleHitEnemy, BBE_HIT_ENEMY = RoleHitEnemy, Hurt = BeHit, OnBeHit = BeHit, ON_BE_HIT = BeHit,
			UseSkill = RoleUseSkill, RolePropertyChange = RoleChangeProp, SuperSkillBegin = RoleSuperSkillBegin, SuperSkillStart = RoleSuperSkillBegin,
			SUPER_SKILL_BEGIN = RoleSuperSkillBegin, SuperSkillEnd = RoleSuperSkillEnd, SUPER_SKILL_END = RoleSuperSkillEnd,
			/// <summary>
			/// OVER and BattleOver end the whole battle (GameOver), while ON_COMPANY_END and
			/// CompanyOver equal CompanyEnd, a separate value.
			/// </summary>
			OVER = GameOver, BattleOver = GameOver, ON_COMPANY_END = CompanyEnd, CompanyOver = CompanyEnd, ON_CURRENT_COMPANY_OVER = CompanyEnd,
			RELIVE = Relive, DEBUG_LOG = BattleLog, DEBUG_ERROR_LOG = BattleErrorLog, SUBSTITUTE_ROLE = SubStituteRole, ON_SUBSTITUTE_ROLE = SubStituteRole
		}

		// Command head / body of a BattleCmdDataItem (player input, AI switches, story directives).
		public enum eBattleCmdHead
		{
			/// <summary>
			/// Role = 0 and AI = 1 here, and ROLE is just another name for 0.
			/// </summary>
			Role, AI, Battle, Trigger, SkillEvent, RoleEvent, Action1, AddRole, BattleRoleAI, BattleRoleCommand, Boss, Camp, File,
			GMCommand, SceneMmd, AI_OPT, p_UseSkill,
			ROLE = Role
		}

		public enum eBattleCmdBody
		{
			RoleUseSkill, RoleUseRage, AutoBattle, CloseAutoBattle, EndBattle, Skip, NormalSkill, AIPattern, BattleRoleAI, Boss,
			SKILL_EXECUTE, SKILL_EXECUTE_REQ, ROLE_ACC_USE_SKILL, ROLE_PASSIVE_SKILL, UseSkillWithOpponent, p_UI_Request,
			Unity_Story_AddRole, Unity_Story_AddRoleBuffer, Unity_Story_ChangeAI, Unity_Story_ChangeRoleProp, Unity_Story_ClearCD,
			Unity_Story_Direction, Unity_Story_MoveRole, Unity_Story_RemoveRole,
			/// <summary>
			/// In this enum AI equals AutoBattle (2), not eBattleCmdHead.AI (1), so the two AI
			/// names are different types and different numbers.
			/// </summary>
			AI = AutoBattle, AUTO_BATTLE = AutoBattle, AutoFigh = AutoBattle, BR_AIAutoBattle = AutoBattle, UseSkill = RoleUseSkill
		}

		/// <summary>
		/// This has its own PVE = 0 and is a separate type from eSceneType, which
		/// BattleSceneConfig.type uses.
		/// </summary>
		public enum eBattleSceneType { PVE, PVP, League, StoryCompany }

		// First index of BattleScene.MyRoles / EnemyRoles groups.
		public enum eTeam { MyTeam, EnemyTeam }

		public enum CampType { Attacker, Defender }

		public class BattleCmdDataItem
		{
			/// <summary>
			/// RoleUid and Args start as empty strings, so neither field is null on a new item
			/// until it is set.
			/// </summary>
			public string RoleUid = "";
			public eBattleCmdHead CmdHead;
			public eBattleCmdBody CmdBody;
			public string Args = "";
		}

		// One executed command and the frame it ran on (the battle's replay log).
		public class BattleRecordCmdData
		{
			public int ExecuteFrame;
			public BattleCmdDataItem CmdDataItem;
		}
	}

	/// <summary>
	/// My = 0 and Enemy = 1 are plain ints with the same numbers as eTeam.MyTeam and
	/// eTeam.EnemyTeam.
	/// </summary>
	public static class BattleCamp { public const int My = 0; public const int Enemy = 1; }

	// A result's value is the defeated camp, so the enemy camp (1) losing means a win.
	public static class BattleResultDef { public const int LOSE = 0; public const int WIN = 1; }

	public static class GameDef
	{
		public enum eGameLayer { Default = 0, NoShowRole = 8 }
	}

	public enum eNumberTipsShowType
	{
		/// <summary>
		/// HurtData.ShowType picks one of these kinds.
		/// </summary>
		Hurt, Crit, CrtHurt, Heal, Dodge, Block, Immunity, ImmunityMagic, ImmunityPhysical, BuffImmunity, DamageBack, BloodRate,
		Xp, WordHp, WordXp, ShowSuperSkillPropChange
	}

	public enum eBattleSkillUseType
	{
		/// <summary>
		/// Normal and Attack both equal NormalAttack (0).
		/// </summary>
		NormalAttack, SuperSkill, PASSIVE, Buff, CameraSkill, OtherAttackEffectSkill, SINGLE_TARGET, Release1, p_AutoUse,
		Normal = NormalAttack, Attack = NormalAttack
	}

	public enum eBattleSkillHurtType
	{
		/// <summary>
		/// Cure, HPRecover and TREATMENT all equal Heal (2), and BUFF equals Buff (3).
		/// </summary>
		PHY_ATK, MAC_ATK, Heal, Buff, DontShowNumber,
		Cure = Heal, HPRecover = Heal, TREATMENT = Heal, BUFF = Buff
	}

	public enum eBattleSkillHurtDir { Enemy, Self, CampBoth }

	/// <summary>
	/// Battle.createBattleScene attaches a scene script only for GALAXY_RT_PVP and GALAXY. Scenes
	/// of the other types get none there.
	/// </summary>
	public enum eSceneType { PVE, GALAXY_RT_PVP, GUILD_ADV, THREE_WORLD, THREE_WORLD_END, GALAXY }
}
