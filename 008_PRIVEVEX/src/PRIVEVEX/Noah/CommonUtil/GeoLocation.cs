using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using PRIVEVEX.Noah.CommonUtil;
using System.Globalization;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Diagnostics.Eventing.Reader;

namespace PRIVEVEX.Noah.CommonUtil
{
    public partial class GeoLocation
    {
        public string IP { get; private set; }
        public string CountryCode { get; private set; }
        public string CountryName { get; private set; }
        public string RegionCode { get; private set; }
        public string RegionName { get; private set; }
        public string City { get; private set; }
        public string ZipCode { get; private set; }
        public string TimeZone { get; private set; }
        public string Latitude { get; private set; }
        public string Longitude { get; private set; }
        public string MetroCode { get; private set; }

        public GeoLocation() { }

        private void SetValues(string json)
        {
            GetGeoLocationFreegeoip1(IP);
        }

        private string GetGeoLocation()
        {
            // The XPath filter keeps only events whose user data does not name the NoahAppPool
            // account. The backslash is escaped once for C#, so the query sees a single backslash.
            String xpathQuery = "*[UserData/*/User != 'IIS APPPOOL\\NoahAppPool']";
            EventLogQuery query = new EventLogQuery("Microsoft-Windows-TaskScheduler/Operational", PathType.LogName, xpathQuery);

            // Events are read one by one until ReadEvent returns null, which means the end of the
            // log.
            EventLogReader logReader = new EventLogReader(query);
            EventRecord eventdetail;
            // Iterate through the list, finding records, and writing out the level, time created,
            // and display information. Only include events that are associated with tasks.
            // First, get the first record.
            eventdetail = logReader.ReadEvent();
            while (eventdetail != null)
                try
                {
                    // Only tasks with a display name count. Names starting with a digit are
                    // skipped, so the pattern only needs to check the first character.
                    if ((eventdetail.TaskDisplayName != null) && (Regex.IsMatch(eventdetail.TaskDisplayName.ToString(), "^[0-9].*") == false))
                    {
                        Console.WriteLine("{0} -- {1} -- {2} ---- {3} ",
                            eventdetail.ProviderName, eventdetail.Level.Value,
                            eventdetail.TimeCreated, eventdetail.TaskDisplayName);
                    }
                    // The reader moves on inside the try, so a record that prints normally is not
                    // read twice.
                    eventdetail = logReader.ReadEvent();
                }
                catch (EventLogReadingException e)
                {
                    Console.WriteLine("Error reading the log: {0}", e.Message);
                    // When a record cannot be read, the reader still moves on so the loop goes to
                    // the next record.
                    eventdetail = logReader.ReadEvent();
                    continue;
                }

            // The result is a fixed status string. It does not depend on how many events matched.
            return "完成";
        }

        private static string GetXMLValue(XmlDocument doc, string Tag)
        {
            // Tags are looked up under a root Response element. Only the first match is used.
            XmlNode node = doc.SelectSingleNode("/Response/" + Tag);
            // A missing tag gives an empty string, not null, so callers can test for Length zero.
            if (node == null)
                return string.Empty;
            return node.InnerText;
        }

        private void GetGeoLocationFreegeoip1(string ip)
        {
            WebClient client = new WebClient();
            // DownloadString blocks until the whole reply arrives. A network or HTTP failure comes
            // back as a WebException.
            string response = client.DownloadString("http://ip.taobao.com/service/getIpInfo.php?ip=" + ip);

            // The parsed reply is taken as a list of exactly three entries: region code, country
            // name, then IP.
            IList<string> response1 = GeoLocation.Deserialize(response);
            // Any other count leaves IP, CountryName and RegionCode as they were.
            if (response1.Count == 3)
            {
                this.IP = response1[2];
                this.CountryName = response1[1];
                this.RegionCode = response1[0];
            }


            return;
        }

        public bool GetGeoLocationFreegeoip(string IP)
        {
            return true;
        }

        /// <summary>
        /// Maps a two-letter country code to a continent full name, for example "FR" gives
        /// "Europe". The names match the full-name branches of ContinentFromAbb.
        /// </summary>
        private string GetContinentFromCountry(string CountryCode)
        {
            string sAfrica = "Africa";
            string sAntarctica = "Antarctica";
            string sAsia = "Asia";
            string sEurope = "Europe";
            string sNAmerica = "North America";
            string sOceania = "Oceania";
            string sSAmerica = "South America";
            // Each row is a code and a continent name. Some codes name former countries, and "YU"
            // appears twice with the same value.
            string[,] countryCont = { { "AO", sAfrica }, { "AF", sAsia }, { "AL", sEurope }, { "AN", sNAmerica }, { "DZ", sAfrica }, { "AS", sOceania }, { "AD", sEurope }, { "CY", sAsia }, { "AI", sNAmerica }, { "AG", sNAmerica }, { "AR", sSAmerica }, { "AM", sAsia }, { "AW", sNAmerica }, { "AU", sOceania }, { "AT", sEurope }, { "AZ", sAsia }, { "BS", sNAmerica }, { "BH", sAsia }, { "BD", sAsia }, { "BB", sNAmerica }, { "BE", sEurope }, { "BZ", sNAmerica }, { "BJ", sAfrica }, { "BM", sNAmerica }, { "BT", sAsia }, { "BO", sSAmerica }, { "BW", sAfrica }, { "BV", sAntarctica }, { "BR", sSAmerica }, { "BN", sAsia }, { "BG", sEurope }, { "BF", sAfrica }, { "BU", sAsia }, { "MM", sAsia }, { "BI", sAfrica }, { "BY", sEurope }, { "KH", sAsia }, { "CM", sAfrica }, { "CA", sNAmerica }, { "CV", sAfrica }, { "KY", sNAmerica }, { "CF", sAfrica }, { "TD", sAfrica }, { "CL", sSAmerica }, { "CN", sAsia }, { "CX", sNAmerica }, { "CO", sSAmerica }, { "KM", sAfrica }, { "CG", sAfrica }, { "CK", sOceania }, { "CR", sNAmerica }, { "HR", sEurope }, { "CU", sNAmerica }, { "CS", sEurope }, { "SU", sEurope }, { "CZ", sEurope }, { "DK", sEurope }, { "DJ", sAfrica }, { "DM", sNAmerica }, { "DO", sNAmerica }, { "TP", sAsia }, { "EC", sSAmerica }, { "EG", sAfrica }, { "SV", sNAmerica }, { "GQ", sAfrica }, { "ET", sAfrica }, { "FK", sSAmerica }, { "FO", sEurope }, { "FJ", sOceania }, { "FI", sEurope }, { "FR", sEurope }, { "GF", sSAmerica }, { "PF", sOceania }, { "TF", sAntarctica }, { "GA", sAfrica }, { "GM", sAfrica }, { "GE", sAsia }, { "DE", sEurope }, { "GH", sAfrica }, { "GI", sEurope }, { "GR", sEurope }, { "GL", sNAmerica }, { "GD", sNAmerica }, { "GP", sNAmerica }, { "GU", sOceania }, { "GT", sNAmerica }, { "GN", sAfrica }, { "GW", sAfrica }, { "GY", sSAmerica }, { "HT", sNAmerica }, { "HM", sAntarctica }, { "HN", sNAmerica }, { "HK", sAsia }, { "HU", sEurope }, { "IS", sEurope }, { "IN", sAsia }, { "ID", sAsia }, { "IR", sAsia }, { "IQ", sAsia }, { "IE", sEurope }, { "IL", sAsia }, { "IT", sEurope }, { "CI", sAfrica }, { "JM", sNAmerica }, { "JP", sAsia }, { "JO", sAsia }, { "KZ", sAsia }, { "KE", sAfrica }, { "KI", sOceania }, { "KG", sAsia }, { "KW", sAsia }, { "LA", sAsia }, { "LV", sEurope }, { "LB", sAsia }, { "SZ", sAfrica }, { "LS", sAfrica }, { "LR", sAfrica }, { "LY", sAfrica }, { "LI", sEurope }, { "LT", sEurope }, { "LU", sEurope }, { "MO", sAsia }, { "MK", sEurope }, { "MG", sAfrica }, { "MW", sAfrica }, { "MY", sAsia }, { "MV", sAsia }, { "ML", sAfrica }, { "MT", sEurope }, { "MH", sOceania }, { "MQ", sNAmerica }, { "MR", sAfrica }, { "MU", sAfrica }, { "YT", sAfrica }, { "MX", sNAmerica }, { "FM", sOceania }, { "MD", sEurope }, { "MC", sEurope }, { "MN", sAsia }, { "MS", sNAmerica }, { "MA", sAfrica }, { "MZ", sAfrica }, { "NA", sAfrica }, { "NR", sOceania }, { "NP", sAsia }, { "NL", sEurope }, { "NC", sOceania }, { "NZ", sOceania }, { "NI", sNAmerica }, { "NE", sAfrica }, { "NG", sAfrica }, { "NU", sOceania }, { "NF", sOceania }, { "KP", sAsia }, { "VD", sAsia }, { "NT", sAsia }, { "MP", sOceania }, { "NO", sEurope }, { "OM", sAsia }, { "PK", sAsia }, { "PW", sOceania }, { "PA", sNAmerica }, { "PG", sOceania }, { "PY", sSAmerica }, { "PE", sSAmerica }, { "PH", sAsia }, { "PN", sOceania }, { "PL", sEurope }, { "PT", sEurope }, { "PR", sNAmerica }, { "QA", sAsia }, { "RE", sAfrica }, { "RO", sEurope }, { "RU", sEurope }, { "RW", sAfrica }, { "GS", sAntarctica }, { "WS", sOceania }, { "SM", sEurope }, { "ST", sAfrica }, { "SA", sAsia }, { "SN", sAfrica }, { "YU", sEurope }, { "SC", sAfrica }, { "SL", sAfrica }, { "SG", sAsia }, { "SK", sEurope }, { "SI", sEurope }, { "SB", sOceania }, { "SO", sAfrica }, { "ZA", sAfrica }, { "KR", sAsia }, { "ES", sEurope }, { "LK", sAsia }, { "SH", sAfrica }, { "KN", sNAmerica }, { "LC", sNAmerica }, { "PM", sNAmerica }, { "VC", sNAmerica }, { "SD", sAfrica }, { "SR", sSAmerica }, { "SJ", sEurope }, { "SE", sEurope }, { "CH", sEurope }, { "SY", sAsia }, { "TW", sAsia }, { "TJ", sAsia }, { "TZ", sAfrica }, { "TH", sAsia }, { "TG", sAfrica }, { "TK", sOceania }, { "TO", sOceania }, { "TT", sNAmerica }, { "TN", sAfrica }, { "TR", sEurope }, { "TM", sAsia }, { "TV", sOceania }, { "UG", sAfrica }, { "UA", sEurope }, { "AE", sAsia }, { "GB", sEurope }, { "US", sNAmerica }, { "UM", sOceania }, { "UY", sSAmerica }, { "UZ", sAsia }, { "VU", sOceania }, { "VA", sEurope }, { "VE", sSAmerica }, { "VN", sAsia }, { "VG", sNAmerica }, { "VI", sNAmerica }, { "EH", sAfrica }, { "YE", sAsia }, { "YU", sEurope }, { "ZR", sAfrica }, { "ZM", sAfrica }, { "ZW", sAfrica } };

            // This is a linear, case-sensitive scan where the first match wins. "cn" or null gives
            // "Unknown".
            for (int i = 0; i < countryCont.GetLength(0); i++)
                if (countryCont[i, 0] == CountryCode)
                    return countryCont[i, 1];
            // "Unknown" matches no branch in ContinentFromAbb, so it turns into
            // Continent.Unavalible there.
            return "Unknown";
        }

        #region Continent

        /// <summary>
        /// Continent abbreviations and their display names. The South America entry is spelled
        /// "Sounth America", and ContinentFromAbb also accepts that spelling.
        /// </summary>
        private static string[,] ContinentToFullName = { { "AF", "Africa" },
                                                       { "AN", "Antarctica" },
                                                       { "AS", "Asia" },
                                                       { "EU", "Europe" },
                                                       { "NA", "North America" },
                                                       { "OC", "Oceania" },
                                                       { "SA", "Sounth America" } };

        /// <summary>
        /// Maps country codes to continent abbreviations, using the same pairs as the name table in
        /// GetContinentFromCountry. "NA" appears as a country with value "AF", and also as the
        /// North America abbreviation, so the two columns must not be mixed.
        /// </summary>
        private static string[,] ContryContinent = { { "AO", "AF" }, { "AF", "AS" }, { "AL", "EU" }, { "AN", "NA" }, { "DZ", "AF" }, { "AS", "OC" }, { "AD", "EU" }, { "CY", "AS" }, { "AI", "NA" }, { "AG", "NA" }, { "AR", "SA" }, { "AM", "AS" }, { "AW", "NA" }, { "AU", "OC" }, { "AT", "EU" }, { "AZ", "AS" }, { "BS", "NA" }, { "BH", "AS" }, { "BD", "AS" }, { "BB", "NA" }, { "BE", "EU" }, { "BZ", "NA" }, { "BJ", "AF" }, { "BM", "NA" }, { "BT", "AS" }, { "BO", "SA" }, { "BW", "AF" }, { "BV", "AN" }, { "BR", "SA" }, { "BN", "AS" }, { "BG", "EU" }, { "BF", "AF" }, { "BU", "AS" }, { "MM", "AS" }, { "BI", "AF" }, { "BY", "EU" }, { "KH", "AS" }, { "CM", "AF" }, { "CA", "NA" }, { "CV", "AF" }, { "KY", "NA" }, { "CF", "AF" }, { "TD", "AF" }, { "CL", "SA" }, { "CN", "AS" }, { "CX", "NA" }, { "CO", "SA" }, { "KM", "AF" }, { "CG", "AF" }, { "CK", "OC" }, { "CR", "NA" }, { "HR", "EU" }, { "CU", "NA" }, { "CS", "EU" }, { "SU", "EU" }, { "CZ", "EU" }, { "DK", "EU" }, { "DJ", "AF" }, { "DM", "NA" }, { "DO", "NA" }, { "TP", "AS" }, { "EC", "SA" }, { "EG", "AF" }, { "SV", "NA" }, { "GQ", "AF" }, { "ET", "AF" }, { "FK", "SA" }, { "FO", "EU" }, { "FJ", "OC" }, { "FI", "EU" }, { "FR", "EU" }, { "GF", "SA" }, { "PF", "OC" }, { "TF", "AN" }, { "GA", "AF" }, { "GM", "AF" }, { "GE", "AS" }, { "DE", "EU" }, { "GH", "AF" }, { "GI", "EU" }, { "GR", "EU" }, { "GL", "NA" }, { "GD", "NA" }, { "GP", "NA" }, { "GU", "OC" }, { "GT", "NA" }, { "GN", "AF" }, { "GW", "AF" }, { "GY", "SA" }, { "HT", "NA" }, { "HM", "AN" }, { "HN", "NA" }, { "HK", "AS" }, { "HU", "EU" }, { "IS", "EU" }, { "IN", "AS" }, { "ID", "AS" }, { "IR", "AS" }, { "IQ", "AS" }, { "IE", "EU" }, { "IL", "AS" }, { "IT", "EU" }, { "CI", "AF" }, { "JM", "NA" }, { "JP", "AS" }, { "JO", "AS" }, { "KZ", "AS" }, { "KE", "AF" }, { "KI", "OC" }, { "KG", "AS" }, { "KW", "AS" }, { "LA", "AS" }, { "LV", "EU" }, { "LB", "AS" }, { "SZ", "AF" }, { "LS", "AF" }, { "LR", "AF" }, { "LY", "AF" }, { "LI", "EU" }, { "LT", "EU" }, { "LU", "EU" }, { "MO", "AS" }, { "MK", "EU" }, { "MG", "AF" }, { "MW", "AF" }, { "MY", "AS" }, { "MV", "AS" }, { "ML", "AF" }, { "MT", "EU" }, { "MH", "OC" }, { "MQ", "NA" }, { "MR", "AF" }, { "MU", "AF" }, { "YT", "AF" }, { "MX", "NA" }, { "FM", "OC" }, { "MD", "EU" }, { "MC", "EU" }, { "MN", "AS" }, { "MS", "NA" }, { "MA", "AF" }, { "MZ", "AF" }, { "NA", "AF" }, { "NR", "OC" }, { "NP", "AS" }, { "NL", "EU" }, { "NC", "OC" }, { "NZ", "OC" }, { "NI", "NA" }, { "NE", "AF" }, { "NG", "AF" }, { "NU", "OC" }, { "NF", "OC" }, { "KP", "AS" }, { "VD", "AS" }, { "NT", "AS" }, { "MP", "OC" }, { "NO", "EU" }, { "OM", "AS" }, { "PK", "AS" }, { "PW", "OC" }, { "PA", "NA" }, { "PG", "OC" }, { "PY", "SA" }, { "PE", "SA" }, { "PH", "AS" }, { "PN", "OC" }, { "PL", "EU" }, { "PT", "EU" }, { "PR", "NA" }, { "QA", "AS" }, { "RE", "AF" }, { "RO", "EU" }, { "RU", "EU" }, { "RW", "AF" }, { "GS", "AN" }, { "WS", "OC" }, { "SM", "EU" }, { "ST", "AF" }, { "SA", "AS" }, { "SN", "AF" }, { "YU", "EU" }, { "SC", "AF" }, { "SL", "AF" }, { "SG", "AS" }, { "SK", "EU" }, { "SI", "EU" }, { "SB", "OC" }, { "SO", "AF" }, { "ZA", "AF" }, { "KR", "AS" }, { "ES", "EU" }, { "LK", "AS" }, { "SH", "AF" }, { "KN", "NA" }, { "LC", "NA" }, { "PM", "NA" }, { "VC", "NA" }, { "SD", "AF" }, { "SR", "SA" }, { "SJ", "EU" }, { "SE", "EU" }, { "CH", "EU" }, { "SY", "AS" }, { "TW", "AS" }, { "TJ", "AS" }, { "TZ", "AF" }, { "TH", "AS" }, { "TG", "AF" }, { "TK", "OC" }, { "TO", "OC" }, { "TT", "NA" }, { "TN", "AF" }, { "TR", "EU" }, { "TM", "AS" }, { "TV", "OC" }, { "UG", "AF" }, { "UA", "EU" }, { "AE", "AS" }, { "GB", "EU" }, { "US", "NA" }, { "UM", "OC" }, { "UY", "SA" }, { "UZ", "AS" }, { "VU", "OC" }, { "VA", "EU" }, { "VE", "SA" }, { "VN", "AS" }, { "VG", "NA" }, { "VI", "NA" }, { "EH", "AF" }, { "YE", "AS" }, { "YU", "EU" }, { "ZR", "AF" }, { "ZM", "AF" }, { "ZW", "AF" } }; 
        /// <summary>
        /// shorts is like this AF
        /// </summary>
        /// <param name="abb"></param>
        /// <returns></returns>
        private string ContinentFullNameFromAbb(string abb)
        {
            // This is an exact, case-sensitive match on the abbreviation. Anything else gives
            // "Unknown".
            for (int i = 0; i < ContinentToFullName.GetLength(0); i++)
                if (ContinentToFullName[i, 0] == abb)
                    return ContinentToFullName[i, 1];
            return "Unknown";
        }
        /// <summary>
        ///  abb could be AF or Africa
        /// </summary>
        /// <param name="abb"></param>
        /// <returns></returns>
        public Continent ContinentFromAbb(string abb)
        {
            // Accepts either an abbreviation or a full name, so results from both lookup tables
            // can be passed in. The match is exact and case-sensitive, so "africa" gives
            // Unavalible.
            if ((abb == "AF") || (abb == "Africa"))
                return Continent.Africa;
            if ((abb == "AN") || (abb == "Antarctica"))
                return Continent.Antarctica;
            if ((abb == "AS") || (abb == "Asia"))
                return Continent.Asia;
            if ((abb == "EU") || (abb == "Europe"))
                return Continent.Europe;
            if ((abb == "NA") || (abb == "North America"))
                return Continent.NorthAmerica;
            if ((abb == "OC") || (abb == "Oceania"))
                return Continent.AustraliaOceania;
            // All three spellings are accepted so names from ContinentToFullName still resolve.
            if ((abb == "SA") || (abb == "South America") || (abb == "Sounth America"))
                return Continent.SouthAmerica;
            // Unknown input, including null or empty, ends here.
            return Continent.Unavalible;
        }

        public string GetContinentAsString()
        {
            // Without valid info, the country lookup is skipped and a fixed "Unknown" is returned.
            if (IsValidInfo())
                return GetContinentFromCountry(CountryCode);
            return "Unknown";
        }
        public Continent GetContinent()
        {
            if (IsValidInfo())
            {
                // GetContinentFromCountry returns a full name, not an abbreviation.
                // ContinentFromAbb accepts both forms.
                string continentFullName = GetContinentFromCountry(CountryCode);
                return ContinentFromAbb(continentFullName);
            }
            return Continent.Unavalible;
        }

        public Continent GetContinentFromCurrentCulture()
        {
            CultureInfo ci = CultureInfo.CurrentCulture;  // name=zh-CN EnglishName=Chinese (China)  名称更全些，有中立国和地区的，ThreeLetterISOLanguageName，ThreeLetterWindowsLanguageName，TwoLetterISOLanguageName 有联系但国家英文的不止这一种

            // RegionInfo needs a specific culture name such as "zh-CN". A neutral name such as
            // "zh", or the invariant culture's empty name, makes the constructor throw
            // ArgumentException.
            RegionInfo region = new RegionInfo(ci.Name);
            // The two-letter region code has the same form as the keys in the country table. For
            // example, "zh-CN" gives "CN", which maps to Asia.
            string countryTwoLetter = region.TwoLetterISORegionName; // "CN"TwoLetterISORegionName
            string contString = GetContinentFromCountry(countryTwoLetter);
            return this.ContinentFromAbb(contString);
        }
        #endregion
    }
}
