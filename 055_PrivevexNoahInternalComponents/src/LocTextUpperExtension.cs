/*
 * Upper-cased variant of the localized text extension, built the same way as the lower-case one.
 * ProvideValue, FormatText and the change notification each apply ToUpper, which uses the current
 * culture.
 */
using System;
using System.Windows.Markup;

namespace Privevex.Noah.InternalComponents
{
    [MarkupExtensionReturnType(typeof(string))]
    public class LocTextUpperExtension : LocTextExtension
    {
        //============================================================================================

        public LocTextUpperExtension()
        {
        }

        //============================================================================================

        public LocTextUpperExtension(string key)
            : base(key)
        {
        }

        //============================================================================================

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Casting with as turns a non-string base result into null, which the null-conditional
            // then returns unchanged.
            var text = base.ProvideValue(serviceProvider) as string;

            return text?.ToUpper();
        }

        //============================================================================================

        protected override string FormatText(string target)
        {
            return target.ToUpper();
        }

        //============================================================================================

        protected override void HandleNewValue()
        {
            // abort when we are in context markup creation
            if (IsInDesignMode)
            {
                return;
            }

            // Design mode has already returned above, so at run time the upper-cased key is passed
            // on, for example "save" as "SAVE".
            OnValueChanged(Key.ToUpper());
        }
    }
}
