/*
 * Validation rule that rejects null values and values whose text is empty or only whitespace.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Velnelin.Cloud.App.Public.Model
{
    public class NotEmptyOrWhiteSpaceAttribute : ValidationAttribute
    {

        public override bool IsValid(object value)
        {
            if (value is null) return false;
            // Non-string values are judged by their ToString text: "  " trims to length 0 and
            // fails, and " a " passes.
            return 0 < value.ToString().Trim().Length;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (IsValid(value))
            {
                return ValidationResult.Success;
            }
            // The message uses the context's DisplayName.
            return new ValidationResult($"{validationContext.DisplayName} must not be empty or only whitespace");
        }
    }
}
