/*
 * Deterministic hash-based noise: the same seed and coordinates always give the same float and
 * sign bit.
 */
namespace WorldCreatorEngine.Filters.Basic
{
    using WorldCreatorEngine.Utilities;

    /// <summary>
    /// The value generator class.
    /// </summary>
    public class ValueGenerator
    {
        private uint seed;

        public ValueGenerator(int seed)
        {
            this.seed = (uint)seed;
        }

        private uint GetValue(uint xx)
        {
            xx ^= seed;
            xx += (xx << 10);
            xx ^= (xx >> 6);
            xx += (xx << 3);
            xx ^= (xx >> 11);
            xx += (xx << 15);

            return xx;
        }

        public void GetValue(int x, int y, out float floatVal, out byte byteVal)
        {
            var intVal = GetValue((uint)x ^ GetValue((uint)y));

            // Dividing by 2^32 brings the hash into the unit range. The low bit becomes the 0-or-1
            // sign index that the processors use to pick +1 or -1.
            var val = (float)intVal / (uint.MaxValue + 1.0f);

            floatVal = val;
            byteVal = (byte)(intVal & 1);
        }
    }
}
