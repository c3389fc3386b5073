namespace Privevex.Noah.InternalComponents
{
    using System.Windows.Markup;

    /// <summary>
    /// The text stored under Key, through FormatText.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class LocTextExtension : BaseLocalizeExtension<string>
    {
        public LocTextExtension()
        {
        }

        public LocTextExtension(string key)
            : base(key)
        {
        }

        protected override void HandleNewValue()
        {
            // abort when we are in context markup creation
            if (IsInDesignMode)
            {
                return;
            }

            OnValueChanged(Key);
        }

        protected override object FormatOutput(object input)
        {
            return FormatText(input.ToString());
        }

        protected virtual string FormatText(string target)
        {
            return target;
        }
    }
}
