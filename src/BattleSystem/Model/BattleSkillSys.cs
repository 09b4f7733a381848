/*
 * Keeps each skill's cooldown and applies a skill use to its targets. UseSkill checks readiness
 * through CanUse (cooldown from the pool, plus full XP for a super skill), picks targets with
 * BattleUtils.getCanHitRole, stamps the cooldown, then runs Hit on each target. Hit works out a
 * heal or a blow, adds buffs and calls scene.CheckDeath. A super skill also zeroes the caster's XP
 * and keeps a close-up scene in scene.SuperSkillScene only between its begin and end events.
 * CurrentData and CurrentScript are set only for the span of one UseSkill call, so the role reads
 * as idle again once it returns.
 */
using System;
using System.Collections.Generic;

namespace BattleSystem
{
	/// <summary>A role's skills: cooldowns and the damage / heal / buff a skill use does to its targets.</summary>
	public class BattleSkillSys
	{
		/// <summary>
		/// Both times are scene seconds, stamped by UseSkill.
		/// </summary>
		public class CDInfo
		{
			public double StartTime;
			public double EndTime;
			// 1 right after use, 0 when ready.
			public double GetRemainingTime(double time) { return Math.Max(0, EndTime - time); }
			public double GetRemainingPercentage(double time)
			{
				// A skill with cd 0 has EndTime equal to StartTime; this guard returns 0 instead
				// of dividing by zero. Example: StartTime 10, EndTime 14, time 12 gives 2 / 4 =
				// 0.5.
				if (EndTime <= StartTime || time >= EndTime) return 0;
				return (EndTime - time) / (EndTime - StartTime);
			}
		}

		public BattleRole Role;
		public BattleSkillData CurrentData;             // skill being used this frame
		public BattleSkillData CurrentReadySkillData;   // super skill waiting for the player
		public BattleSkillScript CurrentScript;
		public BattleBulletSys Bullet = new BattleBulletSys();
		private readonly Dictionary<string, CDInfo> mCDPool = new Dictionary<string, CDInfo>();

		public BattleSkillSys(BattleRole role) { Role = role; }

		// Skills[0] normal attack, Skills[1] active skill (cooldown), Skills[2] super skill (full XP).
		public BattleSkillData NormalSkill { get { return Find(eBattleSkillUseType.NormalAttack); } }
		public BattleSkillData SuperSkill { get { return Find(eBattleSkillUseType.SuperSkill); } }
		/// <summary>
		/// When several skills qualify, the first in Data.Skills order wins.
		/// </summary>
		public BattleSkillData ActiveSkill
		{
			get
			{
				foreach (BattleSkillData s in Role.Data.Skills)
					if (s != null && s.DB != null && s.DB.cd > 0 && s.DB.useType != eBattleSkillUseType.NormalAttack
						&& s.DB.useType != eBattleSkillUseType.SuperSkill && s.DB.useType != eBattleSkillUseType.PASSIVE) return s;
				return null;
			}
		}

		/// <summary>
		/// Returns the first skill of that use type in Data.Skills order, or null when there is
		/// none.
		/// </summary>
		private BattleSkillData Find(eBattleSkillUseType type)
		{
			foreach (BattleSkillData s in Role.Data.Skills)
				if (s != null && s.DB != null && s.DB.useType == type) return s;
			return null;
		}

		public CDInfo CDGetByPool(string skillId)
		{
			CDInfo cd;
			// A first ask adds a zeroed entry, so a skill never used has EndTime 0 and is ready;
			// CanUse therefore fills the pool as it checks.
			if (!mCDPool.TryGetValue(skillId, out cd)) mCDPool[skillId] = cd = new CDInfo();
			return cd;
		}

		public void CDRemove(string skillId) { mCDPool.Remove(skillId); }
		public void CDClear() { mCDPool.Clear(); }

		/// <summary>Ready when off cooldown; a super skill also needs full XP.</summary>
		public bool CanUse(BattleSkillData skill)
		{
			if (skill == null || skill.DB == null || Role.IsDeath) return false;
			// The cooldown is checked before the XP, so a super skill still on cooldown is refused
			// even with full XP.
			if (CDGetByPool(skill.DB.id).EndTime > Role.Scene.Time) return false;
			if (skill.DB.useType == eBattleSkillUseType.SuperSkill)
				return Role.Data[BattleRoleDef.eRoleProp.XP] >= Role.Data[BattleRoleDef.eRoleProp.XP_MAX];
			return true;
		}

		public void StopSkill() { CurrentData = null; }

		/// <summary>Uses a skill at once. Returns false when it cannot be used (cooldown, XP, no target).</summary>
		public bool UseSkill(BattleSkillData skill, bool checkCD, bool force, object args)
		{
			if (skill == null || skill.DB == null) return false;
			// With force true, or checkCD false, readiness is not checked at all.
			if (checkCD && !force && !CanUse(skill)) return false;
			BattleScene scene = Role.Scene;
			List<BattleRole> targets = BattleUtils.getCanHitRole(Role, Role.Target, skill, null, skill.DB.filter, null, scene.Random);
			// With no target nothing changes: no cooldown, no XP, no events.
			if (targets.Count == 0) return false;

			bool super = skill.DB.useType == eBattleSkillUseType.SuperSkill;
			CurrentData = skill;
			CurrentScript = new BattleSkillScript { Data = skill, CanHitRoleList = targets };
			skill.UseCount++;
			CDInfo cd = CDGetByPool(skill.DB.id);
			cd.StartTime = scene.Time;
			// CanUse refuses only while EndTime > Time, so a cd of 0 leaves the skill usable again
			// on the same frame.
			cd.EndTime = scene.Time + skill.DB.cd;
			if (super)
			{
				// The XP is spent before the hits; a super skill never gets xpGain below.
				Role.Data.SetProp(BattleRoleDef.eRoleProp.XP, 0, null);
				CurrentReadySkillData = null;
				scene.SuperSkillScene = CreateSuperSkillScene(scene, targets);
				scene.DispatchRoleEvent(BattleDef.eEvent.RoleSuperSkillBegin, Role, skill);
			}
			scene.DispatchRoleEvent(BattleDef.eEvent.RoleUseSkill, Role, skill);
			Role.DispatchSelfEvent(BattleDef.eEvent.DisplayActionHit, skill);
			for (int i = 0; i < targets.Count; i++) Hit(targets[i], skill);
			if (!super && skill.DB.xpGain > 0)
				Role.Data.SetProp(BattleRoleDef.eRoleProp.XP, Role.Data[BattleRoleDef.eRoleProp.XP] + skill.DB.xpGain, null);
			scene.DispatchRoleEvent(BattleDef.eEvent.RoleRandomNormalSkillActionEnd, Role, skill);
			if (super)
			{
				scene.DispatchRoleEvent(BattleDef.eEvent.RoleSuperSkillEnd, Role, skill);
				scene.SuperSkillScene = null;
				scene.DispatchRoleEvent(BattleDef.eEvent.SuperSkillComplete, Role, skill);
			}
			Role.DispatchSelfEvent(BattleDef.eEvent.UseSkillEnd, skill);
			scene.DispatchRoleEvent(BattleDef.eEvent.RoleSkillingEnd, Role, skill);
			CurrentData = null;
			CurrentScript = null;
			return true;
		}

		/// <summary>
		/// The close-up stage of a super skill: the caster and its targets (the same role objects), kept in
		/// scene.SuperSkillScene from RoleSuperSkillBegin to RoleSuperSkillEnd. It only groups them for the
		/// views; the fight itself goes on in the main scene.
		/// </summary>
		private BattleScene CreateSuperSkillScene(BattleScene scene, List<BattleRole> targets)
		{
			// This uses the same Random object and the same role objects, filled into RolesDic
			// only; AllRoles stays empty.
			BattleScene close = new BattleScene { DB = scene.DB, Random = scene.Random, SceneType = scene.SceneType, Frame = scene.Frame, Time = scene.Time };
			close.RolesDic[Role.BirthCamp][Role.Data.Uid] = Role;
			for (int i = 0; i < targets.Count; i++) close.RolesDic[targets[i].BirthCamp][targets[i].Data.Uid] = targets[i];
			return close;
		}

		private void Hit(BattleRole target, BattleSkillData skill)
		{
			BattleScene scene = Role.Scene;
			BattleRoleDef.HurtData hurt = new BattleRoleDef.HurtData();
			long atk = Role.Data[BattleRoleDef.eRoleProp.ATK];
			// Example: ATK 200, rate 150, skill Lv 3 gives 200 * 150 / 100 = 300, then 300 * 110 /
			// 100 = 330. Each step is integer division.
			long power = Math.Max(1, atk * skill.DB.rate / 100 * (100 + 5 * (skill.Lv - 1)) / 100);
			// A Buff-type skill takes neither branch and only applies its buffs below; SetProp
			// caps a heal at MaxHP.
			if (skill.HurtType == eBattleSkillHurtType.Heal)
			{
				hurt.Value = power;
				hurt.ShowType = eNumberTipsShowType.Heal;
				target.Data.SetProp(BattleRoleDef.eRoleProp.HP, target.Data[BattleRoleDef.eRoleProp.HP] + power, Role.Skill.SetterOf(skill));
				target.DispatchSelfEvent(BattleDef.eEvent.BeHeal, Role, skill, hurt);
			}
			else if (skill.HurtType != eBattleSkillHurtType.Buff)
			{
				// DODGE is compared with a Range(0, 1000) roll from the scene's Random.
				if (scene.Random.Range(0, 1000) < target.Data[BattleRoleDef.eRoleProp.DODGE])
				{
					hurt.IsDodge = true;
					hurt.ShowType = eNumberTipsShowType.Dodge;
					target.DispatchSelfEvent(BattleDef.eEvent.BeHitDodge, Role, skill, hurt);
				}
				else
				{
					long def = Math.Max(0, target.Data[BattleRoleDef.eRoleProp.DEF]);
					// Defence takes a share: equal ATK and DEF halve the blow.
					long value = Math.Max(1, power * power / (power + def));
					// Example: power 330 against DEF 330 gives 330 * 330 / 660 = 165, then 95 plus
					// Range(0, 11) percent of that.
					value = value * (95 + scene.Random.Range(0, 11)) / 100;
					if (scene.Random.Range(0, 1000) < Role.Data[BattleRoleDef.eRoleProp.CRIT])
					{
						// A crit takes the value times 3 / 2 in integers: 165 becomes 247.
						value = value * 3 / 2;
						hurt.IsCrit = true;
					}
					hurt.Value = Math.Max(1, value);
					hurt.ShowType = hurt.IsCrit ? eNumberTipsShowType.Crit : eNumberTipsShowType.Hurt;
					skill.HurtCount++;
					target.Data.SetProp(BattleRoleDef.eRoleProp.HP, target.Data[BattleRoleDef.eRoleProp.HP] - hurt.Value, SetterOf(skill));
					// Being hit fills XP too.
					target.Data.SetProp(BattleRoleDef.eRoleProp.XP, target.Data[BattleRoleDef.eRoleProp.XP] + 30, null);
					target.DispatchSelfEvent(BattleDef.eEvent.BeHit, Role, skill, hurt);
				}
			}
			// Buffs land after a heal or a blow, but never on a dodge.
			if (!hurt.IsDodge && skill.DB.buffs != null)
				for (int i = 0; i < skill.DB.buffs.Length; i++) target.Buff.AddBuff(skill.DB.buffs[i], Role);
			scene.DispatchRoleEvent(BattleDef.eEvent.RoleHitEnemy, Role, target, skill, hurt);
			// Runs for every target, healed ones too; it returns at once unless the target is dead
			// and its death is not yet marked.
			scene.CheckDeath(target, Role);
		}

		private readonly Dictionary<string, SkillSetter> mSetters = new Dictionary<string, SkillSetter>();
		/// <summary>
		/// There is one setter per skill id, so prop changes from that skill carry the same object.
		/// It keeps the SkillData from its first call, even when a later call passes another data
		/// with the same id.
		/// </summary>
		public IBattleRoleDataSetProp SetterOf(BattleSkillData skill)
		{
			SkillSetter s;
			if (!mSetters.TryGetValue(skill.DB.id, out s)) mSetters[skill.DB.id] = s = new SkillSetter { Role = Role, SkillData = skill };
			return s;
		}

		public class SkillSetter : IBattleRoleDataSetProp
		{
			public BattleRole Role;
			public BattleSkillData SkillData;
		}
	}

	/// <summary>The skill use in progress and the roles it hits.</summary>
	public class BattleSkillScript
	{
		public BattleSkillData Data;
		public List<BattleRole> CanHitRoleList = new List<BattleRole>();
	}
}
