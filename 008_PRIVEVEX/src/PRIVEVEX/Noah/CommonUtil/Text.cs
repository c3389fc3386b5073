/*
 * Switches the thread culture between German and English, looks up localized strings and error
 * entries through the ResourceManager of one shared LocTextExtension, and opens help pages with
 * Process.Start. Get turns a "Name;ID" key into a resource key. GetError builds error titles and
 * messages from related keys. The LoadHelpText overloads combine Get with GetLanguage or the UI
 * culture to form a help path. Lookups and the one-argument LoadHelpText show failures in a
 * message box; the other two LoadHelpText overloads have no catch.
 */
using System;
using PRIVEVEX.Noah.CommonUtil;


using System.Windows;
using System.Windows.Controls;

using System.Resources;

using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using log4net;
using System.Windows.Forms;

namespace PRIVEVEX.Noah.CommonUtil
{
    public static partial class Text
    {
        private static LocTextExtension _locText = new LocTextExtension();

        /// <summary>
        /// Read by the ResourceManager of _locText, which does the lookups.
        /// </summary>
        private static string ResourceName = "Noah2020.CommonUtil.Resource";
        private static string ErrorMessagesRes = "Noah2020.CommonUtil.ErrorMessagesRes";

        /// <summary>
        /// 1 selects de-DE and any other value en-US. Only CurrentCulture of the calling thread
        /// changes, not CurrentUICulture, which BuildHelpFileName reads. Always returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int SetLanguage(int Language)
        {
            switch (Language)
            {
                case 1: Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                    break;
                default: Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                    break;
            }

            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetLanguage()
        {
            // Only an exact "de-DE" maps to 1, so "de-AT" or "de-CH" gives 0, the English value.
            string CultureIn = Thread.CurrentThread.CurrentCulture.ToString();
            switch (CultureIn)
            {
                case "de-DE": return 1;

                default: return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Get(string ResNameResID)
        {
            // "HelpIDs;X" reads the key "HelpIDs:X", the "ResName:ResID" form of the other keys.
            // A null argument throws here, outside the try.
            string[] names = ResNameResID.Split(';');
            string ResName = string.Join(":", names);
            try
            {
                // A resource that is not a string fails the cast and ends in the catch, which
                // returns the raw argument.
                return (string)_locText.ResourceManager.GetObject(ResName);
            }
            catch (Exception e)
            {
                Text.ErrorMessages.BoxShow(e.Message);
                return ResNameResID;
            }
        }

        /// <summary>
        /// For "Foo;3" the key "FooError" is read as the error ID and the title becomes
        /// "PrivevexErrorINFooE3T". If that value parses as an int, the message is the text under
        /// "Foo". Otherwise ErrorID is 0 and the message is "PrivevexErrorINFooE3M". Returns false
        /// only for null or "NULL" input or an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetError2(string ResID, out int ErrorID, out string Titel, out string Msg)
        {
            string[] names;
            ErrorID = 0;
            Titel = "?";
            Msg = "PrivevexErrorIN" + ResID + "?";
            if (ResID == null || ResID == "NULL")
            {
                return false;
            }
            names = ResID.Split(';');

            string ResName = names[0];
            string ResNameError = ResName + "Error";
            string EID = ResName + "E" + ((names.Length > 1) ? names[1] : "");
            try
            {
                if ((string)_locText.ResourceManager[ResNameError] == "")
                {
                    _locText.ResourceManager.ReleaseAllResources();
                }
                if (!int.TryParse((string)_locText.ResourceManager[ResNameError], out ErrorID))
                {
                    ErrorID = 0;
                    Titel = "PrivevexErrorIN" + EID + "T";
                    Msg = "PrivevexErrorIN" + EID + "M";
                }
                else
                {
                    Titel = "PrivevexErrorIN" + EID + "T";
                    if ((string)_locText.ResourceManager[ResName] == "")
                    {
                        _locText.ResourceManager.ReleaseAllResources();
                    }
                    Msg = (string)_locText.ResourceManager[ResName];
                }
            }
            catch (Exception e)
            {
                Text.ErrorMessages.BoxShow(e.Message);
                ErrorID = 0;
                Titel = "Error - Fatal error for: " + EID;
                Msg = "Error - Fatal error for: " + EID;
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FatalError(string ResName, out int ErrorID, out string Titel, out string Msg)
        {
            ErrorID = 0;
            Titel = "Cannot find: " + ResName;
            Msg = " ";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetError(string ResID, out int ErrorID, out string Titel, out string Msg)
        {
            // The success flag of GetError2 is dropped, so callers see failure only through the
            // fallback values in the out parameters.
            GetError2(ResID, out ErrorID, out Titel, out Msg);

        }

        /// <summary>
        /// Looks for "&lt;fileName&gt;_&lt;two-letter UI language&gt;.chm" in applicationDir, for
        /// example "NoahHelp_de.chm" under a German UI culture. It then falls back to
        /// "NoahHelp_en.chm" whatever fileName was, and returns null if neither exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string BuildHelpFileName(string applicationDir, string fileName = "NoahHelp")
        {
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            string fullFileName = $"{fileName}_{language}.chm";
            string debugFile = "NoahHelp_en.chm";

            string defaultHelpFileName = Path.Combine(applicationDir, fullFileName);

            if (File.Exists(defaultHelpFileName))
                return defaultHelpFileName;

            debugFile = Path.Combine(applicationDir, debugFile);

            if (File.Exists(debugFile))
                return debugFile;

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadHelpText(HelpTextID ht)
        {
            string path = "";
            try
            {
                // For C:\A\B\C\CommonUtil.DLL, str is "C\CommonUtil.DLL" and the English path
                // becomes C:\A\B\help\NoahHelp_en.htm. Paths with fewer than three segments throw
                // inside the try.
                string execpath = Assembly.GetExecutingAssembly().Location;
                string[] splt = execpath.Split('\\');
                int num = splt.Length;
                int index = num;
                string str = string.Format("{0}\\{1}", splt[index - 2], splt[index - 1]);
                bool german = PRIVEVEX.Noah.CommonUtil.Text.GetLanguage() == 1;
                // When the third-from-last folder is "noahserver4",
                // "<fourth-from-last>\CommonUtil.DLL" is swapped for the help file. Otherwise
                // "<parent folder>\<file name>" is replaced.
                path = german ? (!splt[index - 3].Equals("noahserver4", StringComparison.OrdinalIgnoreCase) ? execpath.Replace(str, "help\\NoahHelp_de.htm") : Assembly.GetExecutingAssembly().Location.Replace(string.Format("{0}\\CommonUtil.DLL", splt[index - 4]), "help\\NoahHelp_de.htm")) : (!splt[index - 3].Equals("noahserver4", StringComparison.OrdinalIgnoreCase) ? execpath.Replace(str, "help\\NoahHelp_en.htm") : Assembly.GetExecutingAssembly().Location.Replace(string.Format("{0}\\CommonUtil.DLL", splt[index - 4]), "help\\NoahHelp_en.htm"));
                // The enum member's name builds the key, for example "HelpIDs;NoahPatientRoute".
                // The looked-up text becomes the fragment after '#'; if the lookup fails, Get
                // returns that raw key instead.
                path = path + "#" + PRIVEVEX.Noah.CommonUtil.Text.Get(string.Format("{0};{1}", "HelpIDs", ht.ToString()));
                Process.Start(path);
                return true;
            }
            catch (Exception ex)
            {
                Text.ErrorMessages.BoxShow(ex.Message);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadHelpText(HelpTextID ht, string LocationToNoahInst)
        {
            // Both the file base name and the page come from the HelpString resources, and the
            // page is addressed inside the CHM as "file::/htmlhelp/page". No exception from
            // Process.Start is caught here.
            string HelpFilePath = BuildHelpFileName(LocationToNoahInst, fileName: Text.Get("HelpString;FileName"));
            string HelpName = HelpFilePath + "::/htmlhelp/" +
                              Text.Get(string.Format("HelpString;{0}", ht.ToString()));

            Process.Start(HelpName);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool LoadHelpText(HelpTextID ht, string LocationToNoahInst, string helpFileName)
        {
            // Same as above but with the caller's base name, so "MyHelp" looks for MyHelp_en.chm
            // before the NoahHelp_en.chm fallback.
            string HelpFilePath = BuildHelpFileName(LocationToNoahInst, fileName: helpFileName);
            string HelpName = HelpFilePath + "::/htmlhelp/" +
                              Text.Get(string.Format("HelpString;{0}", ht.ToString()));

            Process.Start(HelpName);
            return true;
        }

    }
}
