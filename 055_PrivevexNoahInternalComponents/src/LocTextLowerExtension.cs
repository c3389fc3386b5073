/*
 * Lower-cased variant of the localized text extension. The value from ProvideValue, text formatted
 * through FormatText and the key sent with the change notification are each passed through
 * ToLower, which uses the current culture.
 */
namespace Privevex.Noah.InternalComponents
{
    using System;
    using System.Windows.Markup;

    [MarkupExtensionReturnType(typeof(string))]
    public class LocTextLowerExtension : LocTextExtension
    {
        //============================================================================================

        public LocTextLowerExtension()
        {
        }

        //============================================================================================

        public LocTextLowerExtension(string key)
            : base(key)
        {
        }

        //============================================================================================

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Casting with as turns any non-string base result into null, and ?. then returns null
            // instead of throwing.
            var text = base.ProvideValue(serviceProvider) as string;

            return text?.ToLower();
        }

        //============================================================================================

        protected override string FormatText(string target)
        {
            return target.ToLower();
        }

        //============================================================================================

        protected override void HandleNewValue()
        {
            // abort when we are in context markup creation
            if (IsInDesignMode)
            {
                return;
            }

            // A null Key raises no change notification; otherwise the lowered key is what
            // OnValueChanged receives.
            if (Key != null)
            {
                OnValueChanged(Key.ToLower());
            }
        }
    }
}
