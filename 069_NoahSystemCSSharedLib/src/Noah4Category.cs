/*
 * Serializable category record with an int id, a name, a color string and an int order, each
 * stored as given with no validation.
 */
using System;

namespace NoahSystemCS_SharedLib
{
    [Serializable]
    public class Noah4Category
    {
        /// <summary>
        /// Exposed through the lower-case property id. Field-based serializers such as
        /// BinaryFormatter record this field name, not the property name, so renaming the field
        /// affects stored data.
        /// </summary>
        private int categoryId;

        public int id
        {
            get
            {
                return categoryId;
            }
            set
            {
                categoryId = value;
            }
        }

        private string name;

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

        private string color;

        public string Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        private int order;

        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }
    }
}
