/*
 * Mutable float 2D point; Clone gives an independent copy, Distance is Euclidean, and ToString
 * prints up to two decimals, e.g. "1.5,2".
 */
using System;

namespace BattleSystem
{
	public class SimpleVector2
	{
		public float x;
		public float y;
		public SimpleVector2() { }
		public SimpleVector2(float x, float y) { this.x = x; this.y = y; }
		public SimpleVector2 Clone() { return new SimpleVector2(x, y); }
		public float Distance(SimpleVector2 o) { return (float)Math.Sqrt((x - o.x) * (x - o.x) + (y - o.y) * (y - o.y)); }
		public override string ToString() { return x.ToString("0.##") + "," + y.ToString("0.##"); }
	}
}
