/*
 * Holds one named integer setting for a filter: fixed bounds, a changeable Value, and the same
 * float, int and bool conversions as the float setting. The bounds are reported but not enforced
 * on construction or assignment.
 */
namespace WorldCreatorEngine.Filters.Values
{
    public sealed class FilterValueInt : IFilterValue, IFilterValueInt
    {
        private int mValue;

        private string mName;
        private string mDescription;

        private readonly int mMin;
        private readonly int mMax;

        public FilterValueInt(string name, string description, int min, int max, int value)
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
        public FilterValueInt(string name, int min, int max, int value)
        {
            mName = name;

            mMin = min;
            mMax = max;

            mValue = value;
        }

        public int Min
        {
            get { return mMin; }
        }

        public int Max
        {
            get { return mMax; }
        }

        public int Value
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
            // The int converts to float implicitly, so values above 2^24 in magnitude can round;
            // for example, 16777217 becomes 16777216.
            return Value;
        }

        public int AsInt()
        {
            return Value;
        }

        public bool AsBool()
        {
            // Any nonzero value, negative ones included, reads as true.
            return Value != 0;
        }
    }
}
