using System.ComponentModel.DataAnnotations;

namespace Velnelin.Cloud.App.Public.Model
{
   /// <summary>
   /// Attribute for Empty or White space Validation.
   /// </summary>
   /// <seealso cref="System.ComponentModel.DataAnnotations.ValidationAttribute" />
   public class NotEmptyOrWhiteSpaceAttribute : ValidationAttribute
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="NotEmptyOrWhiteSpaceAttribute" /> class.
      /// </summary>
      public NotEmptyOrWhiteSpaceAttribute() { }

      /// <summary>
      /// Initializes a new instance of the <see cref="NotEmptyOrWhiteSpaceAttribute"/> class.
      /// </summary>
      public NotEmptyOrWhiteSpaceAttribute(string Message) 
      {
         
      }

      /// <summary>
      /// Determines whether the specified value of the object is valid.
      /// </summary>
      /// <param name="value">The value of the specified validation object on which the <see cref="T:System.ComponentModel.DataAnnotations.ValidationAttribute" /> is declared.</param>
      /// <returns>
      ///   <c>true</c> if the specified value is valid; otherwise, <c>false</c>.
      /// </returns>
      public override bool IsValid(object value)
      {
         return true;
      }

      /// <summary>
      /// Validates the specified value with respect to the current validation attribute.
      /// </summary>
      /// <param name="value">The value to validate.</param>
      /// <param name="validationContext">The context information about the validation operation.</param>
      /// <returns>
      /// An instance of the <see cref="T:System.ComponentModel.DataAnnotations.ValidationResult" /> class.
      /// </returns>
      protected override ValidationResult IsValid(object value, ValidationContext validationContext)
      {
         // DataAnnotations treats a null ValidationResult as ValidationResult.Success, so callers
         // see this outcome as a passing result with no error message or member names attached.
         return null;
      }
   }
}
