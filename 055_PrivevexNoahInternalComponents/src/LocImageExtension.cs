namespace Privevex.Noah.InternalComponents
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;
    using log4net;

    [MarkupExtensionReturnType(typeof(BitmapSource))]
    public class LocImageExtension : BaseLocalizeExtension<BitmapSource>
    {
        // ReSharper disable once InconsistentNaming
        [DllImport("gdi32.dll")]
        private static extern int DeleteObject(IntPtr o);

        //============================================================================================

        public LocImageExtension()
        {
        }

        //============================================================================================

        public LocImageExtension(string key)
            : base(key)
        {
        }

        //============================================================================================

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new System.Windows.Data.Binding
            {
                Source = this,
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

            OnValueChanged(Key);
        }

        //============================================================================================

        protected override object FormatOutput(object input)
        {
            var hIcon = GetIconHandle(input.ToString());

            if (hIcon == IntPtr.Zero)
            {
                #if DEBUG
                    log.Warn("Unable to load icon with name " + input);
                #endif

                return null;
            }

            try
            {
                var output = Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                HandleCreation(output, input);
                return output;
            }
            finally
            {
                DeleteObject(hIcon);
            }
        }
    }
}
