using System;
using System.Globalization;
using BusinessSystemExternalControlsLibrary.Implementation;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// Which limits a pair of advanced-search min/max values must keep.
    /// </summary>
    public enum UpperLowerBoundsTypeEnum
    {
        HearingLossAC,
        HearingLossBC,
        PersonalDataAge
    }

    /// <summary>
    /// The lists behind the advanced search's birthday drop-downs. Each list starts with its
    /// placeholder entry, so a list position is the day or month number (1 = January). Interval
    /// texts and month names are in the language of the last list asked for with a language ID
    /// (0 keeps that language).
    /// </summary>
    public class AdvancedSearchDateHelper
    {
        /// <summary>
        /// The birthday intervals, in list order; the first (the exact day) is the default.
        /// </summary>
        private static readonly string[] IntervalTexts = { "tbIntervalExactDay", "tbIntervalOneWeek", "tbIntervalTwoWeeks", "tbIntervalOneMonth" };

        private int _languageID = CultureInfo.CurrentUICulture.LCID;

        public ThreadSafeObservableCollection<string> GetListOfDays()
        {
            return GetDays(31);
        }

        /// <summary>
        /// The days of the named month in the current year; all 31 when the name is no month.
        /// </summary>
        public ThreadSafeObservableCollection<string> GetListOfDays(string monthName)
        {
            int month = GetListOfMonths(0).IndexOf(monthName);
            return GetDays(month > 0 ? DateTime.DaysInMonth(DateTime.Now.Year, month) : 31);
        }

        private ThreadSafeObservableCollection<string> GetDays(int count)
        {
            var days = new ThreadSafeObservableCollection<string> { GetDefaultDay() };
            for (int day = 1; day <= count; day++)
                days.Add(day.ToString());
            return days;
        }

        public ThreadSafeObservableCollection<string> GetListOfMonths(int languageID)
        {
            SetLanguage(languageID);
            var months = new ThreadSafeObservableCollection<string> { GetDefaultMonth() };
            string[] names = CultureInfo.GetCultureInfo(_languageID).DateTimeFormat.MonthNames;
            for (int month = 0; month < 12; month++)
                months.Add(names[month]);
            return months;
        }

        public ThreadSafeObservableCollection<string> GetListOfIntervals(int languageID)
        {
            SetLanguage(languageID);
            var intervals = new ThreadSafeObservableCollection<string>();
            foreach (string text in IntervalTexts)
                intervals.Add(DefaultConfigurationData.GetEmbeddedResourceByName(text, _languageID));
            return intervals;
        }

        public string GetDefaultDay()
        {
            return DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbSelectDay");
        }

        public string GetDefaultMonth()
        {
            return DefaultConfigurationData.GetResourceByName("AdvanceSearchRes:tbSelectMonth");
        }

        public string GetDefaultInterval()
        {
            return GetListOfIntervals(0)[0];
        }

        /// <summary>
        /// The day taken when only a month is chosen.
        /// </summary>
        public string GetInitDay()
        {
            return "1";
        }

        /// <summary>
        /// The month taken when only a day is chosen.
        /// </summary>
        public string GetInitMonth()
        {
            return GetListOfMonths(0)[1];
        }

        /// <summary>
        /// The last birthday the search accepts: the birth date moved on by the chosen interval;
        /// null without a birth date or for the exact day.
        /// </summary>
        public DateTime? GetIntervalEndDate(string interval, string day, string month, DateTime? birthDate)
        {
            if (!birthDate.HasValue)
                return null;
            switch (GetListOfIntervals(0).IndexOf(interval))
            {
                case 1:
                    return birthDate.Value.AddDays(7);
                case 2:
                    return birthDate.Value.AddDays(14);
                case 3:
                    return birthDate.Value.AddMonths(1);
                default:
                    return null;
            }
        }

        private void SetLanguage(int languageID)
        {
            if (languageID != 0)
                _languageID = languageID;
        }
    }
}
