using System;
using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
    /// <summary>
    ///  Contains various math functions
    /// </summary>
    public static class MathHelper
    {
        #region Fields

        /// <summary>
        ///  A random object shared by the entire system
        /// </summary>
        public static System.Random Random = new System.Random(System.DateTime.Now.Millisecond);

        #endregion

        #region Static Methods

        /// <summary>
        ///  Sorts two values from smallest to largest
        /// </summary>
        /// <param name="v1">The first value</param>
        /// <param name="v2">The second value</param>
        /// <param name="min">The lowest value</param>
        /// <param name="max">The highest value</param>
        public static void Sort(float v1, float v2, out float min, out float max)
        {
            // Equal inputs take the else branch, and both outputs then hold the same value, so the
            // branch choice does not matter.
            if (v1 < v2)
            {
                min = v1;
                max = v2;
            }
            else
            {
                min = v2;
                max = v1;
            }
        }

        /// <summary>
        /// Exchanges the two variables through a temporary. For reference types only the references
        /// move and the objects are left untouched.
        /// </summary>
        public static void Swap<T>(ref T left, ref T right)
        {
            T temp = left;
            left = right;
            right = temp;
        }

        /// <summary>
        ///  Limits a float value between a min and max value
        /// </summary>
        /// <param name="value">The value which will be clamped if outside of two boundaries</param>
        /// <param name="min">The lowest value that <paramref name="value"/> can be</param>
        /// <param name="max">The highest value that <paramref name="value"/> can be</param>
        /// <returns>Returns <paramref name="value"/> if <paramref name="value"/> is between <paramref name="min"/> and <paramref name="max"/>.
        /// Returns <paramref name="min"/> if <paramref name="value"/> is lower than <paramref name="min"/>.
        /// Returns <paramref name="max"/> if <paramref name="value"/> is higher than <paramref name="max"/>.</returns>
        public static float ClampF(float value, float min, float max)
        {
            if (value < min)
            {
                value = min;
            }

            // This check runs after the min check, so when min exceeds max the result is always
            // max. For example, ClampF(5, 10, 2) returns 2.
            if (value > max)
            {
                value = max;
            }

            return value;
        }

        /// <summary>
        ///  Limits an integer value between a min and max value
        /// </summary>
        /// <param name="value">The value which will be clamped if outside of two boundaries</param>
        /// <param name="min">The lowest value that <paramref name="value"/> can be</param>
        /// <param name="max">The highest value that <paramref name="value"/> can be</param>
        /// <returns>Returns <paramref name="value"/> if <paramref name="value"/> is between <paramref name="min"/> and <paramref name="max"/>.
        /// Returns <paramref name="min"/> if <paramref name="value"/> is lower than <paramref name="min"/>.
        /// Returns <paramref name="max"/> if <paramref name="value"/> is higher than <paramref name="max"/>.</returns>
        public static int ClampI(int value, int min, int max)
        {
            if (value < min)
            {
                value = min;
            }

            // This uses the same order as ClampF, so with min above max, max wins. For example,
            // ClampI(0, 8, 3) returns 3.
            if (value > max)
            {
                value = max;
            }

            return value;
        }

        /// <summary>
        ///  Checks if two floats are equal but takes floating point precision into account
        /// </summary>
        public static bool IsEqualFloat(this float left, float right)
        {
            // float.Epsilon is the smallest positive float, so only differences below it count as
            // equal.
            return Mathf.Abs(left - right) < float.Epsilon;
        }

        #endregion
    }
}
