/*
 * Stateless hash that mixes a uint with the stored seed through xor, shift and add steps, so equal
 * inputs always give equal outputs.
 */
using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
	public class WCRandomHash
	{
		private uint seed;

		public WCRandomHash(uint seed)
		{
			this.seed = seed;
		}

		public uint GetUInt(uint value)
		{
			value ^= seed;
			value += (value << 10);
			value ^= (value >> 6);
			value += (value << 3);
			value ^= (value >> 11);
			value += (value << 15);
			return value;
		}

		public uint GetUInt(uint value, uint maxValue)
		{
			// Reduces the hash into 0 to maxValue-1; a maxValue of zero throws.
			return GetUInt(value) % maxValue;
		}
	}
}
