using System.Globalization;
using System.Resources;

namespace BusinessSystemExternalControlsLibrary.Implementation
{
    /// <summary>
    /// The texts this library carries itself (LocaleTexts), in the culture with the given ID; a
    /// culture without its own texts falls back to the neutral (English) ones.
    /// </summary>
    internal static class LocaleResourceReader
    {
        private static readonly ResourceManager Texts = new ResourceManager("BusinessSystemExternalControlsLibrary.Implementation.LocaleTexts", typeof(LocaleResourceReader).Assembly);

        /// <summary>
        /// The ID itself when there is no text for it.
        /// </summary>
        public static string GetEmbeddedResource(string id, int lcid)
        {
            return Texts.GetString(id, CultureInfo.GetCultureInfo(lcid)) ?? id;
        }
    }
}
