/*
 * Defines a configuration section with two string attributes, "name" and "Flag". Each property
 * reads and writes the section's indexer under its attribute key.
 */
using System.Configuration;

namespace CommonUtil
{
    public class AppConfigFormat500Validation : ConfigurationSection
    {
        [ConfigurationProperty("name")]
        public string Name
        {
            get
            {
                return ((string)(this["name"]));
            }
            set
            {
                this["name"] = value;
            }
        }

        /// <summary>
        /// The property is named ValidationFlag, but configuration files must use the attribute key
        /// "Flag".
        /// </summary>
        [ConfigurationProperty("Flag")]
        public string ValidationFlag
        {
            get
            {
                return ((string)(this["Flag"]));
            }
            set
            {
                this["Flag"] = value;
            }
        }
    }
}
