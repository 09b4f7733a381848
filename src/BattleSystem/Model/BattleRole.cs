using System;
using System.Collections.Generic;

namespace BattleSystem
{
	/// <summary>A fighter on the field: moves toward the nearest enemy and attacks with its skills.</summary>
	public class BattleRole : BattleSceneObj
	{
		public enum eRoleType { role = 1, summon, sceneObj }

		public BattleRoleData Data;
		public int BirthCamp;
		public int CurrentCamp;
		public BattleRoleAI AI;
		public BattleSkillSys Skill;
		public BattleBuffSys Buff;
		public int LimitUseSkill;               // bit 1: no normal attack, bit 2: no super skill
		public bool IsDrop;
		public bool IsInFloor = true;
		public float MoveForward;               // 0 standing, 1 running forward, >1 fast, <0 backward
		public double DeathTime = -1;
		public BattleRole Target;
		public RoleForce Force = new RoleForce();
		private double mAttackTime;

		public BattleRole(BattleScene scene, BattleRoleData data, int camp)
		{
			Scene = scene;
			Data = data;
			data.Role = this;
			BirthCamp = CurrentCamp = camp;
			DirForward = camp == 0;
			AI = new BattleRoleAI(this);
			Skill = new BattleSkillSys(this);
			Buff = new BattleBuffSys(this);
		}

		public bool IsDeath { get { return Data[BattleRoleDef.eRoleProp.HP] <= 0; } }
		public bool IsBeHurtTime { get { return false; } }
		public bool IsIdle() { return MoveForward == 0 && Skill.CurrentData == null; }

		/// <summary>Kills the role at once (HP to 0) and runs the death checks.</summary>
		public void KillMe()
		{
			if (IsDeath) return;
			Data.SetProp(BattleRoleDef.eRoleProp.HP, 0, null);
			Scene.CheckDeath(this, null);
		}

		public void SetDir(bool forward) { DirForward = forward; }

		public void Move(double dx)
		{
			Pos.x += (float)dx;
			MoveForward = dx == 0 ? 0 : ((dx > 0) == DirForward ? 1 : -1);
		}

		// MoveStart / MoveEnd are sent when walking begins or stops.
		private float mLastMove;
		private void UpdateMoveState()
		{
			if (MoveForward != 0 && mLastMove == 0) DispatchSelfEvent(BattleDef.eEvent.MoveStart, MoveForward);
			else if (MoveForward == 0 && mLastMove != 0) DispatchSelfEvent(BattleDef.eEvent.MoveEnd);
			mLastMove = MoveForward;
		}

		public void MoveTo(float x, bool setDir, float y)
		{
			if (setDir) DirForward = x >= Pos.x;
			Pos.x = x;
			Pos.y = y;
		}

		/// <summary>One fixed frame of this role: XP, buffs, then super skill, attack or move.</summary>
		public virtual void Step(double dt)
		{
			if (IsDispose || IsDeath) return;
			MoveForward = 0;
			Buff.Step(dt);
			if (IsDeath) return;
			Data.SetProp(BattleRoleDef.eRoleProp.XP, Data[BattleRoleDef.eRoleProp.XP] + (long)(Data[BattleRoleDef.eRoleProp.RecoverXpValue] * dt + 0.5), null);
			if (AI.PauseAICount == 0) StepAI(dt);
			UpdateMoveState();
		}

		private void StepAI(double dt)
		{
			BattleSkillData super = Skill.SuperSkill;
			if (super != null && (LimitUseSkill & 2) == 0 && Skill.CanUse(super) && Scene.IsAutoSuperSkill(BirthCamp))
			{
				Skill.UseSkill(super, true, false, null);
				return;
			}
			BattleSkillData normal = Skill.NormalSkill;
			Target = BattleUtils.getNearestEnemy(this);
			if (Target == null) return;
			double dist = Math.Abs(Target.Pos.x - Pos.x);
			DirForward = Target.Pos.x >= Pos.x;
			// A step too small to change the float position leaves the role where it is: it is within range.
			double step = (DirForward ? 1 : -1) * Math.Min(dist - Data.DB.range, Math.Max(0.5, Data.DB.moveSpeed) * dt);
			if (dist > Math.Max(0.5, Data.DB.range) && (float)(Pos.x + (float)step) != Pos.x)
			{
				Move(step);
				return;
			}
			BattleSkillData active = Skill.ActiveSkill;
			if (active != null && (LimitUseSkill & 2) == 0 && Scene.IsAutoSuperSkill(BirthCamp) && Skill.UseSkill(active, true, false, null)) return;
			if (normal == null || (LimitUseSkill & 1) != 0 || Scene.Time < mAttackTime) return;
			Skill.UseSkill(normal, true, false, null);
			double interval = Math.Max(0.2, Data.DB.atkInterval) * 100.0 / Math.Max(10, Data[BattleRoleDef.eRoleProp.SPEED]);
			mAttackTime = Scene.Time + interval;
		}

		public override void Dispose()
		{
			if (IsDispose) return;
			Buff.Clear();
			base.Dispose();
		}
	}

	/// <summary>A role added during the fight by a skill (its table row is BattleSummonedRoleConfig).</summary>
	public class BattleSummonedRole : BattleRole
	{
		public BattleSummonedRoleConfig DB;
		public BattleRole Master;
		public BattleSummonedRole(BattleScene scene, BattleRoleData data, int camp, BattleRole master) : base(scene, data, camp)
		{
			Master = master;
			DB = Config.get<BattleSummonedRoleConfig>(data.Sid);
		}
	}

	/// <summary>Something placed on the field: a role or a bullet.</summary>
	public class BattleSceneObj : GameEvent
	{
		public BattleScene Scene;
		public SimpleVector2 Pos = new SimpleVector2();
		public bool DirForward;                 // true = facing +x (camp 0)

		/// <summary>An event on this object itself (views of the role/bullet listen here).</summary>
		public void DispatchSelfEvent(BattleDef.eEvent ev, params object[] other)
		{
			DispatchEvent(ev, new BattleEventArgs { Scene = Scene, Role = this as BattleRole, OtherArgs = other });
		}
	}

	/// <summary>Vertical motion switches of a role (roles stand on the floor in this fight).</summary>
	public class RoleForce
	{
		public bool IsGravity = true;
	}

	public class BattleRoleAI
	{
		public BattleRole Role;
		public int PauseAICount;
		public BattleRoleAI(BattleRole role) { Role = role; }
		public void PauseAI(bool pause) { PauseAICount = pause ? PauseAICount + 1 : Math.Max(0, PauseAICount - 1); }
	}

	public static class BattleRoleDB
	{
		// Numbered as eBattleSkillUseType, which GameStoryManager compares it with: the kill skill is the super skill (full XP).
		public enum eSkillUseType { NormalSkill = eBattleSkillUseType.NormalAttack, KillSkill = eBattleSkillUseType.SuperSkill, PassiveSkill = eBattleSkillUseType.PASSIVE, SuperSkill = KillSkill }
	}
}
