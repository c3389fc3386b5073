/*
 * Chooses, from a numeric language ID, the live news web address and the local offline news page
 * for that language. NoahNewsAddress computes both once in its constructor by switching on the ID
 * over the values in UrlConstants and NoahNewsFileNameConstants. The offline file is placed under
 * the installation path. IDs with no case fall back to the US English pair.
 * NoahNewsIdentifierConstants holds a separate identifier string.
 */
using System.IO;
using PRIVEVEX.Noah.CommonUtil;

namespace BusinessSystemControlsLibrary.Implementation
{
    /// <summary>
    /// Live news addresses, one per language. These are mutable static fields, not constants, so
    /// assigning one changes what every later NoahNewsAddress picks up.
    /// </summary>
    public static class UrlConstants
    {
        public static string CHINESE_SIMPLIFIED = "http://zh-cn-news.newsportal.example";
        public static string CHINESE_TRADITIONAL = "http://zh-tw-news.newsportal.example";
        public static string DANISH = "http://da-news.newsportal.example";
        public static string DUTCH = "http://nl-news.newsportal.example";
        public static string ENGLISH_AUSTRALIA = "http://en-au-news.newsportal.example";
        public static string ENGLISH_CANADA = "http://en-ca-news.newsportal.example";
        public static string ENGLISH_NEWZEALAND = "http://en-nz-news.newsportal.example";
        public static string ENGLISH_UNITED_KINGDOM = "http://en-uk-news.newsportal.example";
        public static string ENGLISH_UNITED_STATES = "http://en-us-news.newsportal.example";
        public static string FINISH = "http://fi-news.newsportal.example";
        public static string FRENCH = "http://fr-fr-news.newsportal.example";
        public static string FRENCH_CANADA = "http://fr-ca-news.newsportal.example";
        public static string GERMAN = "http://de-news.newsportal.example";
        public static string HUNGARIAN = "http://hu-news.newsportal.example";
        public static string ITALIAN = "http://it-news.newsportal.example";
        public static string JAPANESE = "http://ja-news.newsportal.example";
        public static string KOREAN = "http://ko-news.newsportal.example";
        public static string LITHUANIAN = "http://lt-news.newsportal.example";
        public static string NORWEGIAN = "http://no-news.newsportal.example";
        public static string POLISH = "http://pl-news.newsportal.example";
        public static string PORTUGUESE = "http://pt-news.newsportal.example";
        public static string RUSSIAN = "http://ru-news.newsportal.example";
        public static string SLOVAK = "http://sk-news.newsportal.example";
        public static string SPANISH = "http://es-news.newsportal.example";
        public static string SWEDISH = "http://sv-news.newsportal.example";
        public static string TURKISH = "http://tr-news.newsportal.example";
        public static string QA_TEST_ENGLISH = "http://qatest-en-news.newsportal.example";
        public static string QA_TEST_GERMAN = "http://qatest-de-news.newsportal.example";
    }

    /// <summary>
    /// Offline news page paths, relative to the installation path. The trailing numbers in the
    /// comments are the language IDs that the switch below maps to each entry.
    /// </summary>
    public static class NoahNewsFileNameConstants
    {
        /// <summary>
        /// Backslash separators are written into the verbatim strings, so the combined paths use
        /// Windows separators.
        /// </summary>
        public static string CHINESE_SIMPLIFIED = @"News\zh-CN\Default.htm"; //2052
        public static string CHINESE_TRADITIONAL = @"News\zh-TW\Default.htm"; //1028  
        public static string DANISH = @"News\da-DK\Default.htm";//1030
        public static string DUTCH = @"News\nl-NL\Default.htm";//1043
        public static string ENGLISH_AUSTRALIA = @"News\en-AU\Default.htm";
        public static string ENGLISH_CANADA = @"News\en-CA\Default.htm";
        public static string ENGLISH_NEWZEALAND = @"News\en-NZ\Default.htm";
        public static string ENGLISH_UNITED_KINGDOM = @"News\en-UK\Default.htm";
        public static string ENGLISH_UNITED_STATES = @"News\en-US\Default.htm";
        public static string FINISH = @"News\fi-FI\Default.htm";//1035
        public static string FRENCH = @"News\fr-FR\Default.htm";//1036
        public static string FRENCH_CANADA = @"News\fr-CA\Default.htm";
        public static string GERMAN = @"News\de-DE\Default.htm"; //1031  
        public static string HUNGARIAN = @"News\hu-HU\Default.htm";//1038
        public static string ITALIAN = @"News\it-IT\Default.htm";//1040
        public static string JAPANESE = @"News\ja-JP\Default.htm";//1041
        public static string KOREAN = @"News\ko-KP\Default.htm";//1042
        public static string LITHUANIAN = @"News\lt-LT\Default.htm"; //1063  
        public static string NORWEGIAN = @"News\nb-NO\Default.htm";//1044
        public static string POLISH = @"News\pl-PL\Default.htm";//1045
        public static string PORTUGUESE = @"News\pt-PT\Default.htm";
        public static string RUSSIAN = @"News\ru-RU\Default.htm";//1049
        public static string SLOVAK = @"News\sk-SK\Default.htm"; //1051  
        public static string SPANISH = @"News\es-ES\Default.htm";//1034
        public static string SWEDISH = @"News\sv-SE\Default.htm";//1053
        public static string TURKISH = @"News\tr-TR\Default.htm"; //1055  
        public static string QA_TEST_ENGLISH = @"News\qa-en-US\Default.htm";
        public static string QA_TEST_GERMAN = @"News\qa-de-DE\Default.htm";
    }

    public static class NoahNewsIdentifierConstants
    {
        /// <summary>
        /// Unlike the address tables, this holds one string with no per-language variant.
        /// </summary>
        public static string PRIVEVEX_NEWS_IDENTIFIER = "himsaid";
    }

    /// <summary>
    /// Fixed after construction: all three public properties have private setters and are assigned
    /// only in the constructor path, so one instance always describes one language.
    /// </summary>
    public class NoahNewsAddress
    {
        /// <summary>
        /// Holds the installation root and is read only by the switch when building
        /// OfflineNewsPath.
        /// </summary>
        private string _filePath;

        /// <summary>
        /// languageID is taken as given with no validation; unknown values simply reach the default
        /// branch.
        /// </summary>
        public NoahNewsAddress(int languageID)
        {
            // The install path and LanguageID must be stored before SetLiveAndOfflineNewsUrl runs,
            // because the switch reads both. If the install path were null, Path.Combine would
            // throw and construction would fail.
            _filePath = Util.GetNoah4InstallationPath();
            LanguageID = languageID;
            SetLiveAndOfflineNewsUrl();
        }

        /// <summary>
        /// Both addresses are filled during construction, so readers never see them unset.
        /// </summary>
        public string LiveNewsUrl { get; private set; }
        public string OfflineNewsPath { get; private set; }
        public int LanguageID { get; private set; }

        private void SetLiveAndOfflineNewsUrl()
        {
            // These resets are always overwritten, since every branch, default included, assigns
            // both properties.
            LiveNewsUrl = string.Empty;
            OfflineNewsPath = string.Empty;
            // Example: ID 1031 selects GERMAN, giving the German live address and the install path
            // joined with News\de-DE\Default.htm.
            switch (LanguageID)
            {
                // 2052 and 1028 pick the simplified and traditional Chinese pairs respectively.
                // Each branch sets the live address and the offline path from the same-named
                // constants.
                case 2052:
                    LiveNewsUrl = UrlConstants.CHINESE_SIMPLIFIED;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.CHINESE_SIMPLIFIED);
                    break;
                case 1028:
                    LiveNewsUrl = UrlConstants.CHINESE_TRADITIONAL;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.CHINESE_TRADITIONAL);
                    break;
                case 1030:
                    LiveNewsUrl = UrlConstants.DANISH;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.DANISH);
                    break;
                case 1043:
                    LiveNewsUrl = UrlConstants.DUTCH;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.DUTCH);
                    break;
                case 1035:
                    LiveNewsUrl = UrlConstants.FINISH;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.FINISH);
                    break;
                // 1036, 3084 and 4108 all resolve to the single FRENCH pair.
                case 1036:
                case 3084:
                case 4108:
                    LiveNewsUrl = UrlConstants.FRENCH;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.FRENCH);
                    break;
                // 2055 is folded into German, giving the same de-DE page as 1031.
                case 1031:
                case 2055:
                    LiveNewsUrl = UrlConstants.GERMAN;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.GERMAN);
                    break;
                case 1038:
                    LiveNewsUrl = UrlConstants.HUNGARIAN;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.HUNGARIAN);
                    break;
                // 2064 shares the Italian pair with 1040.
                case 1040:
                case 2064:
                    LiveNewsUrl = UrlConstants.ITALIAN;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.ITALIAN);
                    break;
                case 1041:
                    LiveNewsUrl = UrlConstants.JAPANESE;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.JAPANESE);
                    break;
                // 1044 maps to NORWEGIAN, whose offline page sits under nb-NO.
                case 1044:
                    LiveNewsUrl = UrlConstants.NORWEGIAN;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.NORWEGIAN);
                    break;
                case 1045:
                    LiveNewsUrl = UrlConstants.POLISH;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.POLISH);
                    break;
                // 1046 and 2070 both resolve to PORTUGUESE, whose offline page sits under pt-PT.
                case 1046:
                case 2070:
                    LiveNewsUrl = UrlConstants.PORTUGUESE;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.PORTUGUESE);
                    break;
                case 1049:
                    LiveNewsUrl = UrlConstants.RUSSIAN;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.RUSSIAN);
                    break;
                case 1051:
                    LiveNewsUrl = UrlConstants.SLOVAK;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.SLOVAK);
                    break;
                // 1034 and 3082 both resolve to SPANISH.
                case 1034:
                case 3082:
                    LiveNewsUrl = UrlConstants.SPANISH;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.SPANISH);
                    break;
                case 1053:
                    LiveNewsUrl = UrlConstants.SWEDISH;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.SWEDISH);
                    break;
                // Korean's case sits after Swedish here, but case order in a switch does not
                // affect which branch matches.
                case 1042:
                    LiveNewsUrl = UrlConstants.KOREAN;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.KOREAN);
                    break;
                case 1063:
                    LiveNewsUrl = UrlConstants.LITHUANIAN;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.LITHUANIAN);
                    break;
                case 1055:
                    LiveNewsUrl = UrlConstants.TURKISH;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.TURKISH);
                    break;
                // Any unlisted ID, such as 0 or a negative value, falls back to US English rather
                // than leaving the addresses empty.
                default:
                    LiveNewsUrl = UrlConstants.ENGLISH_UNITED_STATES;
                    OfflineNewsPath = Path.Combine(_filePath, NoahNewsFileNameConstants.ENGLISH_UNITED_STATES);
                    break;
            }
        }
    }
}
