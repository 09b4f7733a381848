/*
 * Tracks timed buffs on one role. BattleBuffSys creates a Buff for a config id, or refreshes the
 * one already held. A buff either adds a percent-based stat bonus once and takes it back in
 * Dispose, or ticks percent-of-MaxHP changes into HP, which happens for the HP prop or whenever
 * the interval is positive. Start must run once after construction to set the timing. The owning
 * system then calls Step each frame and, when Step returns false, removes the buff, which runs
 * Dispose.
 */
using System;
using System.Collections.Generic;

namespace BattleSystem
{
	/// <summary>A timed prop change on a role (BattleBuffConfig): a stat bonus while it lasts, or an HP tick.</summary>
	public class Buff : IBattleRoleDataSetProp
	{
		public BattleBuffConfig DB;
		public BattleRole Role;
		public BattleRole AddedBy;
		public int SuperpositionCount = 1;
		public double StartTime;
		public double EndTime;
		public bool IsDispose;
		/// <summary>
		/// Scene time of the next periodic Tick; only used when DB.interval is above 0.
		/// </summary>
		private double mNextTick;
		private long mApplied;       // stat amount added while the buff lasts

		public Buff(BattleBuffConfig db, BattleRole role, BattleRole addedBy)
		{
			DB = db;
			Role = role;
			AddedBy = addedBy;
		}

		public virtual void Start()
		{
			StartTime = Role.Scene.Time;
			EndTime = StartTime + DB.duration;
			mNextTick = StartTime + DB.interval;
			// Without an interval the effect is applied once now; an HP buff gets a single Tick
			// here instead of a stat bonus.
			if (DB.interval <= 0) ApplyStat();
		}

		public void Refresh()
		{
			// Math.Max treats a maxSuperposition of 0 or less as 1, so such buffs never stack; the
			// duration below restarts either way.
			if (SuperpositionCount < Math.Max(1, DB.maxSuperposition))
			{
				SuperpositionCount++;
				// Removing before reapplying makes Amount read the base stat, not base plus the
				// old bonus: ATK 200 and value 10 add 20 at one stack; at two stacks 20 is removed
				// and 200*10/100*2 = 40 is added.
				if (DB.interval <= 0) { RemoveStat(); ApplyStat(); }
			}
			EndTime = Role.Scene.Time + DB.duration;
		}

		private long Amount(BattleRoleDef.eRoleProp basedOn)
		{
			// Integer math, divided before the stack multiply: MaxHP 1000, value -5 and two stacks
			// give 1000*-5/100 = -50, times 2 = -100.
			return Role.Data[basedOn] * DB.value / 100 * SuperpositionCount;
		}

		private void ApplyStat()
		{
			if (DB.prop == BattleRoleDef.eRoleProp.HP) { Tick(); return; }
			// Stored so RemoveStat subtracts exactly what was added, even if the base stat changes
			// meanwhile.
			mApplied = Amount(DB.prop);
			Role.Data.SetProp(DB.prop, Role.Data[DB.prop] + mApplied, this);
		}

		private void RemoveStat()
		{
			// Zero means no bonus is held, which includes HP buffs whose ApplyStat went to Tick.
			if (mApplied == 0) return;
			Role.Data.SetProp(DB.prop, Role.Data[DB.prop] - mApplied, this);
			mApplied = 0;
		}

		// HP buffs: value percent of MaxHP per tick (negative = damage over time).
		private void Tick()
		{
			long v = Amount(BattleRoleDef.eRoleProp.MaxHP);
			// A zero amount sends no TriggerBuff event and skips the death check.
			if (v == 0) return;
			Role.Data.SetProp(BattleRoleDef.eRoleProp.HP, Role.Data[BattleRoleDef.eRoleProp.HP] + v, this);
			Role.DispatchSelfEvent(BattleDef.eEvent.TriggerBuff, this, v);
			// AddedBy is passed to the death check together with the damaged role.
			Role.Scene.CheckDeath(Role, AddedBy);
		}

		/// <summary>Returns false once the buff has ended.</summary>
		public virtual bool Step()
		{
			double time = Role.Scene.Time;
			if (DB.interval > 0)
				while (mNextTick <= time && mNextTick <= EndTime && !Role.IsDeath) { Tick(); mNextTick += DB.interval; }
			return time < EndTime && !Role.IsDeath;
		}

		public virtual void Dispose()
		{
			// Keeps a second Dispose call from running RemoveStat again.
			if (IsDispose) return;
			IsDispose = true;
			RemoveStat();
		}
	}

	public class GuardBuff : Buff
	{
		public BattleRoleData RoleData;
		public int TriggerCurCount;
		public int TriggerMaxCount;
		/// <summary>
		/// RoleData keeps the role's data object as it was at construction.
		/// </summary>
		public GuardBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { RoleData = role.Data; }
	}

	public class ThanatosDominateBuff : Buff
	{
		public int DominateNum;
		public ThanatosDominateBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { }
	}

	public class UseSkillCollectEnergyBuff : Buff
	{
		public int mCurrentEnergy;
		public UseSkillCollectEnergyBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { }
	}

	public class ChainLightningBuff : Buff
	{
		public SimpleVector2 currentPos = new SimpleVector2();
		public BattleRole currentTarget;
		public ChainLightningBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { }
	}

	public class FenrirQLTXBuff : Buff
	{
		public int FitRoleCount;
		public FenrirQLTXBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { }
	}

	public class AliceChargeEnergyBuff : Buff
	{
		public int mCurrentEnergy;
		public AliceChargeEnergyBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { }
	}

	public class TransfigurationBuff : Buff
	{
		public string SummonSid = "";
		public TransfigurationBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { }
	}

	public class GoldAthenaShieldBuff : Buff
	{
		public long mNextAttackAddHurt;
		public GoldAthenaShieldBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { }
	}

	public class OrpheusGamutChangeBuff : Buff
	{
		public int mCurrentGamut;
		public OrpheusGamutChangeBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { }
	}

	// Blocks AllTimes hits of its Type (1 magic, 2 physical, 3 both).
	public class KeepOutHurtBuff : Buff
	{
		public int AllTimes;
		public int Type;
		public KeepOutHurtBuff(BattleBuffConfig db, BattleRole role, BattleRole addedBy) : base(db, role, addedBy) { }
	}

	/// <summary>A role's buffs.</summary>
	public class BattleBuffSys
	{
		public BattleRole Role;
		public List<Buff> AllBuffs = new List<Buff>();
		public Dictionary<string, List<Buff>> BuffsDic = new Dictionary<string, List<Buff>>();

		public BattleBuffSys(BattleRole role) { Role = role; }

		public List<Buff> GetBuff(string buffId)
		{
			List<Buff> list;
			// A missing id yields a fresh empty list that is not stored, so adding to it registers
			// nothing.
			return BuffsDic.TryGetValue(buffId, out list) ? list : new List<Buff>();
		}

		public Buff GetBuffListFirst(string buffId)
		{
			List<Buff> list = GetBuff(buffId);
			return list.Count > 0 ? list[0] : null;
		}

		public Buff AddBuff(string buffId, BattleRole addedBy)
		{
			BattleBuffConfig db = Config.get<BattleBuffConfig>(buffId);
			if (db == null || Role.IsDeath) return null;
			Buff old = GetBuffListFirst(buffId);
			// An existing buff of the same id is refreshed and returned, and no AddBuff event is
			// sent for it.
			if (old != null) { old.Refresh(); return old; }
			Buff buff = new Buff(db, Role, addedBy);
			AllBuffs.Add(buff);
			BuffsDic[buffId] = new List<Buff> { buff };
			// Start runs after the buff is registered, so an HP Tick it triggers already finds the
			// buff in both collections; the AddBuff event follows.
			buff.Start();
			Role.DispatchSelfEvent(BattleDef.eEvent.AddBuff, buff);
			return buff;
		}

		public void Step(double dt)
		{
			for (int i = 0; i < AllBuffs.Count; i++)
			{
				Buff b = AllBuffs[i];
				// i-- revisits the slot the removed buff left, so the next buff is not skipped.
				if (!b.Step()) { if (AllBuffs.Contains(b)) Remove(b); i--; }
			}
		}

		public void Remove(Buff b)
		{
			AllBuffs.Remove(b);
			// Drops the whole id entry; AddBuff keeps one buff per id.
			BuffsDic.Remove(b.DB.id);
			b.Dispose();
			Role.DispatchSelfEvent(BattleDef.eEvent.DisposeBuff, b);
		}

		public void Clear()
		{
			// Walking backwards keeps indexes valid while Remove shrinks the list.
			for (int i = AllBuffs.Count - 1; i >= 0; i--) Remove(AllBuffs[i]);
		}
	}
}
