using System.Collections.Generic;

namespace BattleSystem
{
	/// <summary>A projectile of a skill; the fight applies hits at once, so a bullet only carries what views read.</summary>
	public class Bullet : BattleSceneObj
	{
		public BattleSkillBulletConfig DB;
		public BattleRole Role;
		public BattleSkillData SkillData;
		public BattleRole LockTarget;
		public float Angle;
		public int HurtCount;

		public Bullet(BattleRole role, BattleSkillData skill, BattleRole target)
		{
			Role = role;
			Scene = role.Scene;
			SkillData = skill;
			LockTarget = target;
			DirForward = role.DirForward;
			Pos = role.Pos.Clone();
			DB = skill != null && skill.DB != null ? Config.get<BattleSkillBulletConfig>(skill.DB.id) : null;
		}
	}

	/// <summary>The bullets a role has in flight.</summary>
	public class BattleBulletSys
	{
		public List<Bullet> BulletList = new List<Bullet>();
		public void Clear()
		{
			foreach (Bullet b in BulletList) b.Dispose();
			BulletList.Clear();
		}
	}

	/// <summary>An item dropped on the field.</summary>
	public class BattleItemData
	{
		public string Uid;
		public BattleItemConfig DB;
		public int BagIndex;
		public BattleRoleData LootTarget;
		public SimpleVector2 Pos = new SimpleVector2();
	}

	public class BattleItemConfig : ConfigData
	{
		public string id;
		public uint type;
		public string icon;
	}

	/// <summary>Longest hit combo of a camp.</summary>
	public class BattleMaxBatterInfo
	{
		public int Batter;
		public string Sid;
		public string RoleUid;
	}
}
