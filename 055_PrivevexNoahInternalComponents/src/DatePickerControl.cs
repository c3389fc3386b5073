using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Privevex.Noah.InternalComponents
{
    /// <summary>
    /// Date picker subclass; the handlers below cover selection changes, unload, key input and the
    /// text box losing focus.
    /// </summary>
    public class DatePickerControl : DatePicker
    {
        public DatePickerControl()
        {
        }
        public override void OnApplyTemplate()
        {
        }
        void DateChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        void CustomDatePickerUnloaded(object sender, RoutedEventArgs e)
        {
        }
        public void HandleWatermark()
        {
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
        }
        private void dateTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
