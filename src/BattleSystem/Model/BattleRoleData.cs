using System;

namespace BattleSystem
{
	/// <summary>Something that changes a role's props (a skill hit, a buff, a story command).</summary>
	public interface IBattleRoleDataSetProp { }

	/// <summary>A fighter's data: identity, level/star, props (NowProps indexed by eRoleProp) and skills.</summary>
	public class BattleRoleData
	{
		public BattleRoleConfig DB;
		public string Uid;
		public string Sid;
		public int Lv = 1;
		public int Star;
		public int Stage;
		public string Skin = "";
		public uint Flag;                  // BattleRoleDef.eRoleFlags bits
		public BattleSkillData[] Skills = new BattleSkillData[0];
		public long[] NowProps = new long[(int)BattleRoleDef.eRoleProp.COUNT];
		public long[] InitProps;
		public BattleRole Role;

		public BattleRoleData(BattleRoleConfig db, string uid)
		{
			DB = db;
			Uid = uid;
			Sid = db != null ? db.id : "";
		}

		public long this[int prop] { get { return this[(BattleRoleDef.eRoleProp)prop]; } }

		public long this[BattleRoleDef.eRoleProp prop]
		{
			get { return NowProps[(int)prop]; }
			set { SetProp(prop, value, null); }
		}

		/// <summary>Sets a prop; RoleChangeProp is dispatched before the value changes so listeners see old and new.</summary>
		public void SetProp(BattleRoleDef.eRoleProp prop, long value, IBattleRoleDataSetProp setter)
		{
			if (prop == BattleRoleDef.eRoleProp.HP) value = Math.Max(0, Math.Min(value, NowProps[(int)BattleRoleDef.eRoleProp.MaxHP]));
			else if (prop == BattleRoleDef.eRoleProp.XP) value = Math.Max(0, Math.Min(value, NowProps[(int)BattleRoleDef.eRoleProp.XP_MAX]));
			if (NowProps[(int)prop] == value) return;
			if (Role != null && Role.Scene != null)
				Role.Scene.DispatchRoleEvent(BattleDef.eEvent.RoleChangeProp, Role, (int)prop, value, setter);
			long old = NowProps[(int)prop];
			NowProps[(int)prop] = value;
			if (Role != null) Role.DispatchSelfEvent(BattleDef.eEvent.RolePropertyChange, prop, old, setter, BattleRoleDef.ePropChangeType.Set);
		}

		/// <summary>Base props from BattleRoleConfig at this level, raised by BattlePropAdditionalConfig for the star.</summary>
		public void SetupProps()
		{
			long hp = DB.hp + (long)DB.hpGrow * (Lv - 1);
			long atk = DB.atk + (long)DB.atkGrow * (Lv - 1);
			long def = DB.def + (long)DB.defGrow * (Lv - 1);
			BattlePropAdditionalConfig add = Config.get<BattlePropAdditionalConfig>(Star.ToString());
			if (add != null)
			{
				hp += hp * add.hp / 100;
				atk += atk * add.atk / 100;
				def += def * add.def / 100;
			}
			NowProps[(int)BattleRoleDef.eRoleProp.MaxHP] = Math.Max(1, hp);
			NowProps[(int)BattleRoleDef.eRoleProp.HP] = Math.Max(1, hp);
			NowProps[(int)BattleRoleDef.eRoleProp.generalHpInitValue] = Math.Max(1, hp);
			NowProps[(int)BattleRoleDef.eRoleProp.generalHpInitMaxValue] = Math.Max(1, hp);
			NowProps[(int)BattleRoleDef.eRoleProp.ATK] = atk;
			NowProps[(int)BattleRoleDef.eRoleProp.DEF] = def;
			NowProps[(int)BattleRoleDef.eRoleProp.CRIT] = DB.crit;
			NowProps[(int)BattleRoleDef.eRoleProp.DODGE] = DB.dodge;
			NowProps[(int)BattleRoleDef.eRoleProp.XP_MAX] = 1000;
			NowProps[(int)BattleRoleDef.eRoleProp.RecoverXpValue] = 50;   // XP per second
			NowProps[(int)BattleRoleDef.eRoleProp.SPEED] = 100;           // percent of normal attack speed
			InitProps = (long[])NowProps.Clone();
			string[] ids = DB.skills ?? new string[0];
			Skills = new BattleSkillData[ids.Length];
			for (int i = 0; i < ids.Length; i++) Skills[i] = new BattleSkillData(ids[i], Math.Max(1, Lv), this);
		}

		public BattleSkillData GetSkillData(string skillId)
		{
			for (int i = 0; i < Skills.Length; i++)
				if (Skills[i] != null && Skills[i].DB != null && Skills[i].DB.id == skillId) return Skills[i];
			return null;
		}

		/// <summary>A copy of the props and skills that still names the same role: GameStoryManager reads the role's current skill through Clone(false).</summary>
		public BattleRoleData Clone(bool withRole)
		{
			BattleRoleData c = (BattleRoleData)MemberwiseClone();
			c.NowProps = (long[])NowProps.Clone();
			c.Skills = new BattleSkillData[Skills.Length];
			for (int i = 0; i < Skills.Length; i++) c.Skills[i] = Skills[i] == null ? null : new BattleSkillData(Skills[i].DB.id, Skills[i].Lv, c);
			return c;
		}

		/// <summary>uid,sid,lv,star,stage,skin - the role entry of a battle message.</summary>
		public static string parseToStr(BattleRoleData d)
		{
			return d.Uid + "," + d.Sid + "," + d.Lv + "," + d.Star + "," + d.Stage + "," + d.Skin;
		}
	}

	public class BattleSkillData
	{
		public BattleSkillConfig DB;
		public int Lv;
		public BattleRoleData Owner;
		public int UseCount;
		public int HurtCount;
		public int BulletTriggerCount;
		public double[] AdditionalValue = new double[4];
		public double CDEndTime;        // scene time when the skill is ready again

		public BattleSkillData(string skillId, int lv, BattleRoleData owner)
		{
			DB = Config.get<BattleSkillConfig>(skillId);
			Lv = lv;
			Owner = owner;
		}

		public eBattleSkillHurtType HurtType { get { return DB == null ? eBattleSkillHurtType.PHY_ATK : DB.hurtType; } }
	}
}
