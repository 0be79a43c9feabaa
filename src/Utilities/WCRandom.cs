/*
 * Produces seeded pseudo-random integers from a xorshift generator over four 32-bit words, so the
 * same seed always yields the same sequence.
 */
namespace WorldCreatorEngine.Utilities
{
	public class WCRandom
	{
		#region Fields (4) 

		private uint x;
		private uint y;
		private uint z;
		private uint w;

		#endregion Fields 

		#region Constructors (1) 

		public WCRandom(int seed)
		{
			x = (uint)seed;
			y = 563455466;
			z = 980798778;
			w = 1145345347;
		}

		#endregion Constructors 

		#region Methods (2) 

		// Public Methods (2) 

		public int NextInt()
		{
			var t = (x ^ (x << 11));
			x = y;
			y = z;
			z = w;
			return (int)(int.MaxValue & (w = (w ^ (w >> 19)) ^ (t ^ (t >> 8))));
		}

		public int NextInt(int maxValue)
		{
			var t = (x ^ (x << 11));
			x = y;
			y = z;
			z = w;
			// The sign bit is masked off, so for a positive maxValue the result lies in 0 to
			// maxValue-1, e.g. 37 with maxValue 10 gives 7; a maxValue of zero throws
			// DivideByZeroException.
			return (int)(int.MaxValue & (w = (w ^ (w >> 19)) ^ (t ^ (t >> 8)))) % maxValue;
		}

		#endregion Methods 
	}
}
