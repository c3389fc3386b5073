/*
 * Checks that bound text is a whole number within LowerBound to UpperBound and, when Max is set,
 * not above Max. Blank text passes. Text that is not an int or that overflows int gets the range
 * message, and a value over Max gets the "less than" message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace CommonControlsLibrary.ValidationRules
{
    public class MinValValidation : ValidationRule
    {
        public int? Max { get; set; }
        public int? LowerBound { get; set; }
        public int? UpperBound { get; set; }
        public override ValidationResult Validate(object value, CultureInfo ultureInfo)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return new ValidationResult(true, null);
                }
                int val = int.Parse(value.ToString());
                // The comparisons are lifted over nullable bounds, so if either bound is null the
                // test is false and every number gets the range message. For example, with bounds
                // 1 and 10, input 0 fails here.
                if (!(val >= LowerBound && val <= UpperBound))
                {
                    return GetError();
                }
                if (Max == null)
                {
                    return new ValidationResult(true, null);
                }
                // A value equal to Max passes; Max 50 accepts 50 and rejects 51.
                if (val > Max)
                {
                    return GetMinValueError();
                }
            }
            catch (FormatException)
            {
                return GetError();
            }
            catch (OverflowException)
            {
                return GetError();
            }
            return new ValidationResult(true, null);
        }

        private ValidationResult GetMinValueError()
        {
            return new ValidationResult(false, string.Format("Value must be less than {0}", Max));
        }
        private ValidationResult GetError()
        {
            return new ValidationResult(false, string.Format("Invalid value, valid (numerical) range is {0} to {1}", LowerBound, UpperBound));
        }
    }
}
