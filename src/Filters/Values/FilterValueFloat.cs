/*
 * Holds one named float setting for a filter: fixed Min and Max bounds, a changeable Value, and
 * conversions to float, int or bool through the shared value interfaces. Min and Max are only
 * reported, because neither constructor nor the Value setter limits Value to them.
 */
namespace WorldCreatorEngine.Filters.Values
{
    public sealed class FilterValueFloat : IFilterValue, IFilterValueFloat
    {
        private float mValue;
        
        private string mName;
        private string mDescription;

        private readonly float mMin;
        private readonly float mMax;

        public FilterValueFloat(string name, string description, float min, float max, float value)
        {
            mName = name;
            mDescription = description;

            mMin = min;
            mMax = max;

            mValue = value;
        }

        /// <summary>
        /// Leaves the description null until Description is set.
        /// </summary>
        public FilterValueFloat(string name, float min, float max, float value)
        {
            mName = name;

            mMin = min;
            mMax = max;

            mValue = value;
        }
        
        public float Min
        {
            get { return mMin; }
        }

        public float Max
        {
            get { return mMax; }
        }

        public float Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public float AsFloat()
        {
            return Value;
        }

        public int AsInt()
        {
            // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
            return (int) Value;
        }

        public bool AsBool()
        {
            // Only zero, plus or minus float.Epsilon and NaN read as false; NaN does so because
            // both comparisons fail.
            return Value > float.Epsilon || Value < -float.Epsilon;
        }
    }
}
