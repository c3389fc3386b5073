using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PRIVEVEX.Noah.CommonUtil
{
    public partial class GeoLocation
    {
        /// <summary>
        /// The continent lookups need a country code.
        /// </summary>
        private bool IsValidInfo()
        {
            return !string.IsNullOrEmpty(CountryCode);
        }

        /// <summary>
        /// Reads the "data" object of the IP lookup reply as region code, country name and IP; a
        /// reply without it gives an empty list.
        /// </summary>
        private static IList<string> Deserialize(string response)
        {
            var data = JObject.Parse(response)["data"] as JObject;
            if (data == null)
                return new List<string>();
            return new List<string> { (string)data["region_id"], (string)data["country"], (string)data["ip"] };
        }
    }
}
