// Stand-in for Unity's Random: one shared generator, seeded anew when the engine starts afresh,
// from the clock unless Stubs.Settings.Seed fixes the seed (then a run repeats); int ranges
// exclude the maximum, float ranges include it.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = Seeded();

		internal static void Reset() { generator = Seeded(); }

		static System.Random Seeded() { return Stubs.Settings.Seed.HasValue ? new System.Random(Stubs.Settings.Seed.Value) : new System.Random(); }

		/// <summary>A number in [min, max); min when max is not above min.</summary>
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}

		/// <summary>A number in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>A number in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return generator.Next(0, int.MaxValue) / (float)(int.MaxValue - 1); }
		}
	}
}
