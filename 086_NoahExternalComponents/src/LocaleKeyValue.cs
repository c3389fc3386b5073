using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Privevex.Noah.ExternalComponents
{
    /// <summary>
    /// A text key that is translated when shown: the string resources of the given assembly are
    /// searched for the key in the requested language (falling back to the neutral texts).
    /// </summary>
    public class LocaleKeyValue
    {
        public LocaleKeyValue()
        {
        }

        public LocaleKeyValue(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        /// <summary>
        /// The text in the current UI language.
        /// </summary>
        public string GetLocaleKeyValue(Assembly assembly)
        {
            return GetLocaleKeyValue(assembly, CultureInfo.CurrentUICulture.LCID);
        }

        /// <summary>
        /// The text for the language ID (LCID); the key itself when no resource of the assembly holds
        /// it, so a text is always produced.
        /// </summary>
        public string GetLocaleKeyValue(Assembly assembly, int languageID)
        {
            if (Key == null)
                return null;
            CultureInfo culture;
            try
            {
                culture = CultureInfo.GetCultureInfo(languageID);
            }
            catch (ArgumentException)
            {
                culture = CultureInfo.CurrentUICulture;
            }
            foreach (string name in assembly.GetManifestResourceNames())
            {
                // Only string tables; the compiled views (*.g.resources) hold no texts.
                if (!name.EndsWith(".resources") || name.EndsWith(".g.resources"))
                    continue;
                string value = new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly).GetString(Key, culture);
                if (value != null)
                    return value;
            }
            return Key;
        }

        public override string ToString()
        {
            return Key;
        }
    }
}
