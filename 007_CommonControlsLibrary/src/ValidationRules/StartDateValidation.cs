/*
 * Validates a bound start-date string against an optional EndDate. Text that DateTime.Parse
 * rejects gets the format message. A date whose day falls after EndDate gets the ordering message.
 * Every other case passes, including when EndDate is null or MinValue.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace CommonControlsLibrary.ValidationRules
{
    public class StartDateValidation : ValidationRule
    {
        public DateTime? EndDate { get; set; }

        public override ValidationResult Validate(object value, CultureInfo ultureInfo)
        {
            try
            {
                // DateTime.Parse(string) uses the current thread culture; the culture argument
                // passed to Validate is not used.
                var date = DateTime.Parse(value.ToString());
                //If date equals DateTime.MinValue then it is considered valid instead of a parsing error
                // e.g. date = DateTime.Parse("04/09/250");
                if (date == DateTime.MinValue)
                {
                    return new ValidationResult(true, null);
                }
                
                if (EndDate == null || EndDate == DateTime.MinValue)
                {
                    return new ValidationResult(true, null);
                }
                //Only compare against the date component
                
                if ((date.Date - EndDate) > TimeSpan.Zero)
                {
                    return GetMinValueError();
                }
                
            }
            catch (FormatException)
            {
                return GetError();
            }
            return new ValidationResult(true, null);
        }

        private ValidationResult GetMinValueError()
        {
            return new ValidationResult(false, "Start date must be less than end date");
        }
        private ValidationResult GetError()
        {
            return new ValidationResult(false, "Invalid date format");
        }
    }
}
