/*
 * Deterministic generator; uint arithmetic wraps modulo 2^32.
 */
namespace BattleSystem
{
	/// <summary>Seeded linear congruential generator: the same seed gives the same battle.</summary>
	public class RandomEx
	{
		public int InitSeed { get; private set; }
		private uint mState;

		public RandomEx(int seed) { InitSeed = seed; mState = (uint)seed; }

		public uint Next()
		{
			mState = mState * 1664525u + 1013904223u;
			// Returns the top 24 bits, 0 to 16777215, which value scales to [0,1).
			return mState >> 8;
		}
		// [0,1)
		public double value { get { return Next() / 16777216.0; } }
		// [min,max)
		public int Range(int min, int max) { return max <= min ? min : min + (int)(Next() % (uint)(max - min)); }
		public double Range(double min, double max) { return min + (max - min) * value; }
	}
}
