/*
 * Validates a bound end-date string against an optional StartDate. Text that DateTime.Parse
 * rejects gets the format message. A date whose day falls before StartDate gets the ordering
 * message. Every other case passes, including when StartDate is null or MinValue.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace CommonControlsLibrary.ValidationRules
{
    public class EndDateValidation : ValidationRule
    {
        public DateTime? StartDate { get; set; }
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
                if (StartDate == null || StartDate == DateTime.MinValue)
                {
                    return new ValidationResult(true, null);
                }
                //Only compare against the date component
                
                if ((date.Date - StartDate) < TimeSpan.Zero)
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
            return new ValidationResult(false, "End date must be greater than start date");
        }
        private ValidationResult GetError()
        {
            return new ValidationResult(false, "Invalid date format");
        }
    }
}
