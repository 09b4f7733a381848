/*
 * Target selection and message text helpers for the battle model. getNearestEnemy and the two
 * filter entry points read the living roles of one camp from the scene's RolesDic, indexed by camp
 * 0 or 1, and compare positions on x only. Filter ends every comparison with uid, so the same
 * state always yields the same order. BattleDataErlToStr and BattleDataStrToErlArr turn nested
 * ErlArray values into bracketed text and back, escaping bracket, comma and backslash characters.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BattleSystem
{
	public static class BattleUtils
	{
		/// <summary>Bit test: any bit of mask set in value (all of them when isAll).</summary>
		public static bool HexState(uint value, uint mask, bool isAll = false)
		{
			// E.g. value 0b0110 with mask 0b0011: the any test is true, the all test false.
			return isAll ? (value & mask) == mask : (value & mask) != 0;
		}

		public static BattleRole getNearestEnemy(BattleRole self)
		{
			BattleRole best = null;
			double bestDist = double.MaxValue;
			// 1 - CurrentCamp picks the other camp; the strict < keeps the first role found on
			// equal distance, and null is returned when no enemy lives.
			foreach (BattleRole r in self.Scene.RolesDic[1 - self.CurrentCamp].Values)
			{
				if (r.IsDeath) continue;
				double d = Math.Abs(r.Pos.x - self.Pos.x);
				if (d < bestDist) { best = r; bestDist = d; }
			}
			return best;
		}

		/// <summary>
		/// Living roles a skill of self reaches: allies for heal/buff skills, else enemies; filter 0 =
		/// nearest first, 1 = lowest HP first, 2 = farthest first; hurtDis &gt; 0 keeps only roles within
		/// that distance of target.
		/// </summary>
		public static List<BattleRole> getFilterAllRole(BattleRole self, BattleRole target, double[][] filter, double hurtDis)
		{
			// Passes allies as false, so this lists the enemy camp.
			return Filter(self, target, FilterMode(filter), hurtDis, false);
		}

		public static List<BattleRole> getCanHitRole(BattleRole self, BattleSceneObj center, BattleSkillData skill, Bullet bullet, double[][] filter, double[] range, RandomEx random)
		{
			// A center that is not a BattleRole becomes null and turns the distance check off;
			// range[0] is the distance.
			List<BattleRole> list = Filter(self, center as BattleRole, FilterMode(filter), range != null && range.Length > 0 ? range[0] : 0,
				skill != null && skill.DB != null && (skill.HurtType == eBattleSkillHurtType.Heal || skill.HurtType == eBattleSkillHurtType.Buff));
			if (skill != null && skill.DB != null && skill.DB.targetCount > 0 && list.Count > skill.DB.targetCount)
				list.RemoveRange(skill.DB.targetCount, list.Count - skill.DB.targetCount);
			return list;
		}

		private static int FilterMode(double[][] filter)
		{
			// Only the first number of the first row counts, truncated to int; any missing part
			// gives mode 0.
			return filter != null && filter.Length > 0 && filter[0] != null && filter[0].Length > 0 ? (int)filter[0][0] : 0;
		}

		private static List<BattleRole> Filter(BattleRole self, BattleRole target, int filter, double hurtDis, bool allies)
		{
			int camp = allies ? self.CurrentCamp : 1 - self.CurrentCamp;
			List<BattleRole> list = new List<BattleRole>();
			foreach (BattleRole r in self.Scene.RolesDic[camp].Values)
			{
				if (r.IsDeath || r.IsDispose) continue;
				if (hurtDis > 0 && target != null && Math.Abs(r.Pos.x - target.Pos.x) > hurtDis) continue;
				list.Add(r);
			}
			// Ties keep uid order so the result never depends on dictionary order.
			Comparison<BattleRole> byUid = (a, b) => string.CompareOrdinal(a.Data.Uid, b.Data.Uid);
			list.Sort(byUid);
			if (allies || filter == 1)
				list.Sort((a, b) =>
				{
					// HP as per mille of MaxHP, e.g. 300 of 1000 gives 300; Math.Max avoids
					// dividing by zero. Ally lists always use this order, whatever the filter.
					int c = (a.Data[BattleRoleDef.eRoleProp.HP] * 1000 / Math.Max(1, a.Data[BattleRoleDef.eRoleProp.MaxHP]))
						.CompareTo(b.Data[BattleRoleDef.eRoleProp.HP] * 1000 / Math.Max(1, b.Data[BattleRoleDef.eRoleProp.MaxHP]));
					return c != 0 ? c : byUid(a, b);
				});
			else
				list.Sort((a, b) =>
				{
					int c = Math.Abs(a.Pos.x - self.Pos.x).CompareTo(Math.Abs(b.Pos.x - self.Pos.x));
					// Mode 2 reverses the distance order; ties still fall back to ascending uid.
					if (filter == 2) c = -c;
					return c != 0 ? c : byUid(a, b);
				});
			return list;
		}

		/// <summary>A battle message as text: arrays in [ ], items split by ',', '\' escapes.</summary>
		public static string BattleDataErlToStr(ErlArray arr)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, arr);
			return sb.ToString();
		}

		private static void Write(StringBuilder sb, ErlType t)
		{
			ErlArray a = t as ErlArray;
			if (a == null)
			{
				foreach (char c in t.getValueString())
				{
					// Escaping lets a leaf value hold separator characters without being split
					// when read back.
					if (c == '[' || c == ']' || c == ',' || c == '\\') sb.Append('\\');
					sb.Append(c);
				}
				return;
			}
			sb.Append('[');
			for (int i = 0; i < a.Value.Length; i++)
			{
				if (i > 0) sb.Append(',');
				Write(sb, a.Value[i]);
			}
			sb.Append(']');
		}

		public static ErlArray BattleDataStrToErlArr(string s)
		{
			int pos = 0;
			// Input that is not a bracketed list parses to a string leaf, so an empty array is
			// returned instead.
			return Read(s, ref pos) as ErlArray ?? new ErlArray(new ErlType[0]);
		}

		private static ErlType Read(string s, ref int pos)
		{
			if (pos < s.Length && s[pos] == '[')
			{
				pos++;
				List<ErlType> items = new List<ErlType>();
				// '[]' gives an empty array rather than one holding an empty string.
				if (pos < s.Length && s[pos] == ']') { pos++; return new ErlArray(items.ToArray()); }
				while (pos < s.Length)
				{
					items.Add(Read(s, ref pos));
					if (pos < s.Length && s[pos] == ',') { pos++; continue; }
					// Skips the ']' that ended the last item; '[a,[b,c]]' thus yields a, then a
					// nested array of b and c.
					pos++; // ']'
					break;
				}
				return new ErlArray(items.ToArray());
			}
			StringBuilder sb = new StringBuilder();
			while (pos < s.Length && s[pos] != ',' && s[pos] != ']')
			{
				// A backslash makes the next character literal; a backslash at the very end is
				// kept.
				if (s[pos] == '\\' && pos + 1 < s.Length) pos++;
				sb.Append(s[pos++]);
			}
			return new ErlString(sb.ToString());
		}
	}
}
