namespace BattleSystem
{
	public static class BattleRoleDef
	{
		// Bits of BattleScene.AIAutoBattleTypes[camp]: who drives the camp's skills.
		[System.Flags]
		public enum eAIAutoBattle : uint
		{
			Role = 1, Auto = 2, Boss = 4, BattleOpen = 8, SkipBattle = 16, Reconnect = 32, PVPOverTime = 64, PVPOverTimeX3 = 128,
			PVP_LEAVE = 256, TW_NET_LOSS = 512,
			Battle_Skip = SkipBattle
		}

		public enum ePropChangeType { Set, Change }

		[System.Flags]
		public enum eRoleFlags : uint { None = 0, SUMMON = 1, COMPAINON = 2, GUARD = 4 }

		// Slots of BattleRoleData.NowProps. Names used by different callers for the same slot share its value.
		public enum eRoleProp
		{
			HP, MaxHP, XP, XP_MAX, ATK, DEF, SPEED, CRIT, CRIT_HURT, DODGE, HIT, BLOCK, HURT_ADD, HURT_SUB, HEAL_ADD,
			RecoverHpValue, RecoverXpValue, X, Y, Z, STATUS_TYPE, HitblockTime, CIKI_VALUE, CIKI_MAX,
			generalHpInitValue, generalHpInitMaxValue, COUNT,
			Hp = HP, CurrentHp = HP, S_CUR_HP = HP, HpMax = MaxHP, HP_MAX = MaxHP, MAXHP = MaxHP, MAX_HP = MaxHP, MaxHp = MaxHP,
			S_MAX_HP = MaxHP, CurrentXp = XP, SpeedValue = SPEED, State = STATUS_TYPE, Status = STATUS_TYPE
		}

		public enum eRoleUnitType { Hero, Monster, Boss, BOSSUnit, BUILDING, EQUIP, guard_machine, BOSS = Boss }

		// One hit's outcome, sent with RoleHitEnemy.
		public class HurtData
		{
			public long Value;
			public double PercentValue;         // extra share of Value shown with the number
			public long RoleBloodValue;         // HP the attacker drained
			public long DamageBackValue;        // damage reflected to the attacker
			public bool IsBlock;
			public bool IsCrit;
			public bool IsDodge;
			public eNumberTipsShowType ShowType;
		}
	}
}
