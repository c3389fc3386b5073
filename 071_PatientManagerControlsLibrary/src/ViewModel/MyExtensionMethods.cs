/*
 * Provides string comparisons that trim input and treat nulls explicitly, and a weighted scheme
 * that sums per-field match points between two patient records. MatchScore feeds each field pair
 * into a GetNoahMatchScore overload with a weight, so a higher total means the records agree on
 * more fields.
 */
namespace PatientManagerControlsLibrary.ViewModel
{
    using NoahSystemCS_SharedLib;
    using System;
    using System.Linq;

    static class MyExtensionMethods
    {

        internal static bool MyCompareNoCase(this String a, String b)
        {
            if (a == null && b == null)
                return true;

            if (a != null && b == null)
                return false;
            if (a == null && b != null)
                return false;

            return a.Trim().Equals(b.Trim(), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Unlike the case-insensitive variant, null and empty count as equal here, e.g. null vs ""
        /// returns true. The comparison is ordinal after trimming.
        /// </summary>
        internal static bool MyCompareCase(this String a, String b)
        {
            if (string.IsNullOrEmpty(a) && string.IsNullOrEmpty(b))
                return true;

            if (a != null && b == null)
                return false;
            if (a == null && b != null)
                return false;

            return a.Trim().Equals(b.Trim());
        }

        /// <summary>
        /// Exact equality scores 5 × weight and a case-only difference 2 × weight, e.g. "Smith" vs
        /// "SMITH" at weight 2 gives 4. Two nulls or two blank values give a flat 1 regardless of
        /// weight, and null against any value gives 0.
        /// </summary>
        internal static int GetNoahMatchScore(this string a, string b, int ScoreWeight = 1)
        {
            if (a == null && b == null)
                return 1;

            if (a != null && b == null)
                return 0;
            if (a == null && b != null)
                return 0;

            if (string.IsNullOrWhiteSpace(a) && string.IsNullOrWhiteSpace(b))
                return 1;

            if (a.Equals(b))
                return 5 * ScoreWeight;

            if (a.Equals(b, StringComparison.CurrentCultureIgnoreCase))
                return 2*ScoreWeight;

            return 0;

        }

        internal static int GetNoahMatchScore(this DateTime a, DateTime b, int ScoreWeight = 1)
        { 
            // The both-unset (MinValue) case is checked first, so it scores 2 × weight rather than
            // the 5 × weight of an equal date.
            if (a.Equals(DateTime.MinValue) && b.Equals(DateTime.MinValue))
                return 2*ScoreWeight;

            if (a.Equals(b))
                return 5*ScoreWeight;

            return 0;
        }

        internal static int MatchScore(this Noah4Patient a, Noah4Patient b, bool _isAutomaticNumbering)
        {
            int returnValue = 0;

            // Patient numbers count only when numbering is manual. With weight 5, an exact match
            // adds 25, the largest single contribution.
            if(!_isAutomaticNumbering)
            {
                returnValue += GetNoahMatchScore(a.PatientNo, b.PatientNo, 5);
            }

            if (a.Gender == b.Gender)
                returnValue += 2;


            returnValue += GetNoahMatchScore(a.FirstName, b.FirstName, 2);
            returnValue += GetNoahMatchScore(a.LastName, b.LastName, 2);
            returnValue += GetNoahMatchScore(a.MiddleName, b.MiddleName);


            returnValue += GetNoahMatchScore(a.BirthDate, b.BirthDate, 2);



            returnValue += GetNoahMatchScore(a.Address1, b.Address1);
            returnValue += GetNoahMatchScore(a.Address2, b.Address2);
            returnValue += GetNoahMatchScore(a.Address3, b.Address3);
            returnValue += GetNoahMatchScore(a.City, b.City);
            returnValue += GetNoahMatchScore(a.SSNumber, b.SSNumber);
            returnValue += GetNoahMatchScore(a.Zip, b.Zip);
            returnValue += GetNoahMatchScore(a.EMail, b.EMail);
            returnValue += GetNoahMatchScore(a.SSNumber, b.SSNumber);


            return returnValue;

        }





    }
}
