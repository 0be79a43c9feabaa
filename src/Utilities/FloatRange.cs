using System;
using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
    /// <summary>
    /// A float range which clamps a float value between its minimum and maximum
    /// </summary>
    [Serializable]
    public sealed class FloatRange
    {
        /// <summary>
        /// The maximum value of the range
        /// </summary>
        [SerializeField] private float max;
        /// <summary>
        /// The minimum value of the range
        /// </summary>
        [SerializeField] private float min;
        /// <summary>
        /// The maximum value
        /// </summary>
        [SerializeField] private float maxValue;
        /// <summary>
        /// The minimum value
        /// </summary>
        [SerializeField] private float minValue;

        /// <summary>
        /// A float range which clamp a float value between its minimum and maximum
        /// </summary>
        /// <param name="min">The minimum value of the range</param>
        /// <param name="max">The maximum value of the range</param>
        public FloatRange(float min, float max)
        {
            // min and max are the fixed bounds; minValue and maxValue are the chosen subrange
            // within them. This overload selects the whole range.
            this.min = min;
            this.max = max;

            this.minValue = this.min;
            this.maxValue = this.max;
        }

        /// <summary>
        /// A float range which clamp a float value between its minimum and maximum
        /// </summary>
        /// <param name="min">The minimum value of the range</param>
        /// <param name="max">The maximum value of the range</param>
        /// <param name="minValue">The minimum value</param>
        /// <param name="maxValue">The maximum value</param>
        public FloatRange(float min, float max, float minValue, float maxValue)
        {
            this.min = min;
            this.max = max;

            // Both chosen values go through MathHelper.ClampF with the bounds; neither is checked
            // against the other.
            this.minValue = MathHelper.ClampF(minValue, this.min, this.max);
            this.maxValue = MathHelper.ClampF(maxValue, this.min, this.max);
        }

        /// <summary>
        /// Gets the minimum value
        /// </summary>
        public float MinValue
        {
            get
            {
                return minValue;
            }
        }

        /// <summary>
        /// Gets the maximum value
        /// </summary>
        public float MaxValue
        {
            get
            {
                return maxValue;
            }
        }

        /// <summary>
        /// Gets the minimum of the range
        /// </summary>
        public float Min
        {
            get
            {
                return min;
            }
        }

        /// <summary>
        /// Gets the maximum of the range
        /// </summary>
        public float Max
        {
            get
            {
                return max;
            }
        }

        /// <summary>
        /// Gets the avarage value of the min and max value
        /// </summary>
        public float AverageValue
        {
            get
            {
                // Example: minValue 2 and maxValue 5 give AverageValue 3.5 and Distance 3.
                return (minValue + maxValue) / 2f;
            }
        }

        /// <summary>
        /// Gets the avarage value of the min and max
        /// </summary>
        public float Average
        {
            get
            {
                return (min + max) / 2f;
            }
        }

        /// <summary>
        /// Gets the distance between the min and max value
        /// </summary>
        public float Distance
        {
            get
            {
                return maxValue - minValue;
            }
        }

        /// <summary>
        /// Sets the max value of the range
        /// </summary>
        /// <param name="value">The maximum value</param>
        public void SetMaxValue(float value)
        {
            // Clamped against the bounds, not against minValue.
            maxValue = MathHelper.ClampF(value, min, max);
        }

        /// <summary>
        /// Sets the min value of the range
        /// </summary>
        /// <param name="value">The minimum value</param>
        public void SetMinValue(float value)
        {
            minValue = MathHelper.ClampF(value, min, max);
        }

        /// <summary>
        /// A visual representation of this float range
        /// </summary>
        /// <returns>The visual string representing this float range</returns>
        public override string ToString()
        {
            // The order is min:minValue:max:maxValue, which FromString reads back by index. A
            // range 0..10 with selection 2..5 becomes "0:2:10:5".
            return Min + ":" + minValue + ":" + max + ":" + maxValue;
        }

        /// <summary>
        /// Creates a float range instance from a given value
        /// </summary>
        /// <param name="value">The string containing the informations to convert to a float range</param>
        /// <returns>The float range instance</returns>
        public static FloatRange FromString(string value)
        {
            // Needs at least four colon-separated parts: fewer throws IndexOutOfRangeException,
            // and a non-numeric part throws FormatException. Convert.ToSingle parses with the
            // current culture.
            var split = value.Split(new[] { ':' });
            return new FloatRange(
                Convert.ToSingle(split[0]),
                Convert.ToSingle(split[2]),
                Convert.ToSingle(split[1]),
                Convert.ToSingle(split[3]));
        }

        /// <summary>
        /// The default construction of a float range
        /// </summary>
        /// <returns>The float range instance with values 0-1-0-1</returns>
        public static FloatRange Default()
        {
            // Bounds 0..1 with the whole range selected.
            return new FloatRange(0f, 1f, 0f, 1f);
        }
    }
}
