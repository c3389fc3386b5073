using System.Configuration;

namespace CommonUtil
{
    // Define a custom section.
    public class AppConfigProcentage : ConfigurationSection
    {

        // Declare the Name property.
        [ConfigurationProperty("name")]
        public string Name
        {
            // The indexer returns null when the "name" attribute is absent, so the cast yields
            // null rather than throwing.
            get { return ((string)this["name"]); }
            set { base["name"] = value; }
        }

		// Declare the Value property.
		[ConfigurationProperty("value")]
		public string Value
		{
			// A missing "value" attribute reads as null; callers must handle that.
			get { return ((string)this["value"]); }
			set { base["value"] = value; }
		}

		// Declare the Link property.
		[ConfigurationProperty("link")]
		public string Link
		{
			// A missing "link" attribute reads as null.
			get { return ((string)this["link"]); }
			set { base["link"] = value; }
		}
	}


}
