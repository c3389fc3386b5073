/*
 * Builds the list of user-interface languages installed next to this library, plus a fixed list of
 * regions, taking display names from LanguageRes resources. Reading Languages rescans on every
 * access. GetInstalledLanguages clears the list and walks the subfolders of the folder that holds
 * the executing assembly. It keeps each subfolder that contains the file named in _fileName, turns
 * the folder name into a CultureInfo and names it through GetTranslatedText. Finally it sorts the
 * list with LanguageComparer. An exception during the scan is logged and ends it, leaving whatever
 * was added so far unsorted.
 */
using BusinessSystemExternalControlsLibrary.Implementation;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace CommonControlsLibrary.Model
{
    /// <summary>
    /// Represents all installed languages
    /// </summary>
    public class LanguageSettings
    {
        /// <summary>
        ///  filename to check if language is installed
        /// </summary>
        private string _fileName = "Noah4LocaleResource.resources.dll";

        /// <summary>
        /// Gets or sets the languages.
        /// </summary>
        /// <value>The languages.</value>
        public List<Language> Languages
        {
            // Each read performs a full directory scan and returns the same list instance with its
            // contents replaced. Reading this property in a loop repeats the disk work each time.
            get
            {
                GetInstalledLanguages();
                return _languages;
            }
            // An assigned list becomes the one that is cleared and refilled on the next read, so
            // its contents last only until Languages is read again.
            set
            {
                if(_languages != value)
                {
                    _languages = value;
                }
            }
        }
        /// <summary>
        /// Null until the first read or assignment; GetInstalledLanguages creates it when needed.
        /// </summary>
        private List<Language> _languages;
          
        /// <summary>
        /// Gets the installed languages.
        /// </summary>
        private void GetInstalledLanguages()
        {
            try
            {
                // The list is created only when missing and is then cleared either way, so
                // repeated reads do not add duplicate entries.
                if(_languages == null)
                {
                    _languages = new List<Language>();
                }
                    _languages.Clear();

                // GetExecutingAssembly returns this library's assembly, so the search starts from
                // the folder this DLL was loaded from, which need not be the application's own
                // folder.
                DirectoryInfo startDirectory = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

                // all language directories
                DirectoryInfo[] languageDirectories = startDirectory.GetDirectories();

                // language list is stored in global variable
                foreach (DirectoryInfo directory in languageDirectories)
                {
                    // Only direct subfolders are checked, and a subfolder without the resource
                    // file is skipped. A folder that has the file must be named after a culture,
                    // such as "de-DE"; otherwise the CultureInfo constructor throws and the catch
                    // below ends the whole scan.
                    if (File.Exists(Path.Combine(directory.FullName, _fileName)))
                    {
                        // get culture for each directory name
                        CultureInfo ci = new CultureInfo(directory.Name);
                        // add to list
                        _languages.Add(new Language() { ID = ci.LCID, Name = GetTranslatedText(ci)});
                    }
                }
                // sort languages by translated language name
                _languages.Sort(new LanguageComparer());
            }
            catch (Exception ex)
            {
                // The exception is logged with the method name as a prefix and is not rethrown, so
                // the Languages getter still returns the partly filled list.
                log4net.LogManager.GetLogger(typeof(LanguageSettings)).Error("CommonControlsLibrary.Model.Languages.GetInstalledLanguages() " + ex);
            }
        }

        /// <summary>
        /// Maps the Lanquage ID to LanguageRes and returns the cultureInfo DisplayName
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns></returns>
        private string GetTranslatedText(CultureInfo cultureInfo)
        {
            /*
             * Chinese (Mainland PRC) - 0x804 - 2052
* Chinese (Taiwan) - 0x404 - 1028
* Danish - 0x406 - 1030
* Dutch (Netherlands) - 0x413 - 1043
* English (AUS) - 0xC09 - 3081 - English (Australia)
* English (Canada) - 0x1009 - 4105
* English (NZ) - 0x1409 - 5129 - English (New Zealand)
* English (UK) - 0x809 - 2057
* English (US) - 0x409 - 1033 - the US English resources or strings in your resource, e.g. system messages.
* Finnish - 0x40B - 1035
* French (Canada) - 0xC0C - 3084
* French (France) - 0x40C - 1036
* German (Germany) - 0x407 - 1031
* German (Switzerland) - 0x807 - 2055
* Hungarian - 0x40E - 1038
* Italian (Italy) - 0x410 - 1040
* Italian (Switzerland) - 0x810 - 2064
* Japanese - 0x411 - 1041
* Norwegian - 0x414 - 1044
* Polish - 0x415 - 1045
* Portuguese (Brazil) - 0x416 - 1046
* Portuguese (Portugal) - 0x816 - 2070
* Russian - 0x419 - 1049
* Slovak - 0x41B - 1051
* Spanish (Modern Sort) - 0xC0A -3082
* Spanish (Traditional Sort) - 0x40A - 1034
* Swedish - 0x41D - 1053
* Korean - 0x412 - 1042
* Turkish - 0x41F - 1055
             */

            string translatedText;
            // Each known LCID picks one resource key, and some keys serve several LCIDs. For
            // example, 1031 and 2055 both yield the tbGerman text. If folders exist for both, the
            // list then holds two entries with the same Name and different IDs.
            switch (cultureInfo.LCID)
            {
                case 2052:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbChinesePRC");
                    break;
                case 1028:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbChineseTraditionalTaiwan");
                    break;
                case 1030:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbDanish");
                    break;
                case 1043:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbDutch");
                    break;
                case 3081:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbEnglishAustralia");
                    break;
                case 4105:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbEnglishCanada");
                    break;
                case 5129:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbEnglishNZ");
                    break;
                case 2057:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbEnglishUK");
                    break;
                case 1033:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbEnglishUS");
                    break;
                case 1035:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbFinnish");
                    break;
                case 3084:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbFrenchCanada");
                    break;
                // 4108 does not appear in the table above; it shares the tbFrench text with 1036.
                case 1036:
                case 4108:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbFrench");
                    break;
                case 1031:
                case 2055:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbGerman");
                    break;
                case 1038:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbHungarian");
                    break;
                case 1040:
                case 2064:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbItalian");
                    break;
                case 1041:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbJapanese");
                    break;
                case 1044:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbNorwegian");
                    break;
                case 1045:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbPolish");
                    break;
                case 1046:
                case 2070:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbPortuguese");
                    break;
                case 1049:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbRussian");
                    break;
                case 1051:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbSlovak");
                    break;
                // 1034 and 3082 both resolve to the tbSpanish text.
                case 1034:
                case 3082:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbSpanish");
                    break;
                case 1053:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbSwedish");
                    break;
                case 1042:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbKorean");
                    break;
                case 1055:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbTurkish");
                    break;
                // An unlisted LCID falls back to the tbEnglishUS text, so it appears under the
                // same name as 1033 while keeping its own ID.
                default:
                    translatedText = DefaultConfigurationData.GetResourceByName("LanguageRes:tbEnglishUS");
                    break;
            }
            // The result is returned exactly as GetResourceByName gives it, with no check for a
            // missing or empty resource.
            return translatedText;
        }

        /// <summary>
        /// Gets all configured regions.
        /// </summary>
        /// <returns></returns>
        public List<Language> GetAllRegions()
        {
            // Each call builds a new list of 26 regions in the written order; the list is not
            // sorted after the names are looked up. IDs reuse LCIDs, and Switzerland uses 4108,
            // which GetTranslatedText maps to tbFrench. Region names come from their own keys,
            // such as tbGermany, not from the language keys.
            return new List<Language>()
                         {
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbAustralia"), ID = 3081},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbBrazil"), ID = 1046},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbCanada"), ID = 4105},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbChina"), ID = 2052},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbDenmark"), ID = 1030},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbFinland"), ID = 1035},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbFrance"), ID = 1036},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbGermany"), ID = 1031},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbHungary"), ID = 1038},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbItaly"), ID = 1040},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbJapan"), ID = 1041},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbKorea"), ID = 1042},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbNetherlands"), ID = 1043},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbNewZealand"), ID = 5129},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbNorway"), ID = 1044},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbPoland"), ID = 1045},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbPortugal"), ID = 2070},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbRussia"), ID = 1049},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbSlovakia"), ID = 1051},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbSpain"), ID = 1034},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbSweden"), ID = 1053},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbSwitzerland"), ID = 4108},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbTaiwan"), ID = 1028},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbTurkey"), ID = 1055},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbUnitedKingdom"), ID = 2057},
new Language(){Name = DefaultConfigurationData.GetResourceByName("LanguageRes:tbUnitedStates"), ID = 1033},
};
     }
    }
}
