/*
 * Localized Thickness markup extension that hands XAML a binding to this object's Target property
 * instead of a fixed value, so the element updates whenever HandleNewValue reports a change for
 * Key. Values pass through FormatOutput unchanged.
 */
namespace Privevex.Noah.InternalComponents
{
    using System;
    using System.Windows;
    using System.Windows.Markup;

    [MarkupExtensionReturnType(typeof(System.Windows.Thickness))]
    public class LocThicknessExtension : BaseLocalizeExtension<System.Windows.Thickness>
    {
        //============================================================================================
        
        public LocThicknessExtension()
        {
        }

        //============================================================================================
        
        // ReSharper disable once UnusedMember.Global
        public LocThicknessExtension(string key)
            : base(key)
        {
        }

        //============================================================================================

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // OneWay mode means the bound element only reads Target, and changes made on the
            // element are never written back into the extension.
            return new System.Windows.Data.Binding
            {
                Source = this,
                Mode = System.Windows.Data.BindingMode.OneWay,
                Path = new PropertyPath("Target")
            };
        }
        
        //============================================================================================

        protected override void HandleNewValue()
        {
            // abort when we are in context markup creation
            if (IsInDesignMode)
            {
                return;
            }

            // The key is passed as given, with no case change, unlike the text variants.
            OnValueChanged(Key);
        }

        //============================================================================================

        protected override object FormatOutput(object input)
        {
            // Identity formatting: the value is returned without conversion or checking.
            return input;
        }
    }
}
