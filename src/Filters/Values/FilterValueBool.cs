/*
 * Wraps a named boolean filter setting and exposes it as a float, int or bool, so code that reads
 * filter values by name can treat it like numeric values.
 */
namespace WorldCreatorEngine.Filters.Values
{
    /// <summary>
    /// The filter value bool class.
    /// </summary>
    public sealed class FilterValueBool : IFilterValue, IFilterValueBool
    {
        private bool value;
        private string name;
        private string description;

        public FilterValueBool(string name, string description, bool value)
        {
            this.name = name;
            this.description = description;
            this.value = value;
        }

        /// <summary>
        /// This constructor leaves Description null.
        /// </summary>
        public FilterValueBool(string name, bool value)
        {
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// Every conversion below reads Value, so changing it changes all three results.
        /// </summary>
        public bool Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Both AsFloat and AsInt map true to 1 and false to 0.
        /// </summary>
        public float AsFloat()
        {
            if (!Value)
            {
                return 0;
            }

            return 1;
        }

        public int AsInt()
        {
            if (!Value)
            {
                return 0;
            }

            return 1;
        }

        public bool AsBool()
        {
            return Value;
        }
    }
}
