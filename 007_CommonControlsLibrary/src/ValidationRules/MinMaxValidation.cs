/*
 * Checks that bound text is a whole number within LowerBound to UpperBound and, when Min is set,
 * not below Min. Blank text passes. Text that is not an int or that overflows int gets the range
 * message, and a value under Min gets the "greater than" message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace CommonControlsLibrary.ValidationRules
{
    public class MinMaxValidation: ValidationRule
    {
        public int? Min { get; set; }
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
                // 1 and 10, input 11 fails here.
                if (!(val >= LowerBound && val <= UpperBound))
                {
                    return GetError();
                }
                if (Min == null)
                {
                    return new ValidationResult(true, null);
                }
                // A value equal to Min passes; Min 5 accepts 5 and rejects 4.
                if (val < Min)
                {
                    return GetMaxValueError();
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

        private ValidationResult GetMaxValueError()
        {
            return new ValidationResult(false, string.Format("Value must be greater than {0}", Min));
        }

        private ValidationResult GetError()
        {
            return new ValidationResult(false, string.Format("Invalid value, valid (numerical) range is {0} to {1}", LowerBound, UpperBound));
        }
    }
}
