/*
 * Orders Language objects by Name with culture-sensitive string comparison; if either argument is
 * null, it returns 1 without comparing.
 */
using System;
using System.Collections.Generic;

namespace CommonControlsLibrary.Model
{
    public class LanguageComparer : IComparer<Language>
    {
        public int Compare(Language language1, Language language2)
        {
            int returnIndex = 1;

            if (language1 != null && language2 != null)
            {
                returnIndex = language1.Name.CompareTo(language2.Name);
            }
            return returnIndex;
        }
    }    
}
