/*
 * Extends the WPF DatePicker so that an empty text box shows the culture's short date pattern as
 * its watermark, and a text box left empty clears the selected date. The constructor and
 * OnApplyTemplate hook date changes, key releases and the text box's focus loss. Each of these
 * ends in HandleWatermark, which looks up PART_TextBox and its PART_Watermark again on every call.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Privevex.Noah.InternalComponents
{
    public class DatePickerControl : DatePicker
    {
        public DatePickerControl()
        {
            this.SelectedDateChanged += this.DateChanged;
            this.Unloaded += this.CustomDatePickerUnloaded;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A custom template may lack this part. The as-cast then gives null, and no LostFocus
            // handler is attached.
            DatePickerTextBox textBox = this.GetTemplateChild("PART_TextBox") as DatePickerTextBox;
            if (textBox != null)
            {
                textBox.LostFocus += this.dateTextBox_LostFocus;
            }
            this.HandleWatermark();
        }
        void DateChanged(object sender, SelectionChangedEventArgs e)
        {
            this.HandleWatermark();
        }
        void CustomDatePickerUnloaded(object sender, RoutedEventArgs e)
        {
            // Removes both handlers, this one included, so it runs once per instance.
            this.SelectedDateChanged -= this.DateChanged;
            this.Unloaded -= this.CustomDatePickerUnloaded;
        }
        /// <summary>
        /// An empty box shows the date format to type (for example dd.MM.yyyy) instead of the
        /// standard prompt.
        /// </summary>
        public void HandleWatermark()
        {
            DatePickerTextBox textBox = this.GetTemplateChild("PART_TextBox") as DatePickerTextBox;
            // The null-conditional steps stop at a missing text box or template, and the watermark
            // is then left as it is.
            ContentControl watermark = textBox?.Template?.FindName("PART_Watermark", textBox) as ContentControl;
            if (watermark != null)
            {
                // Reads the culture current at each call, so a culture change shows on the next
                // event.
                watermark.Content = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            this.HandleWatermark();
        }
        /// <summary>
        /// A box left empty clears the date.
        /// </summary>
        private void dateTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Whitespace counts as empty, so a box holding only spaces also clears the date.
            if (string.IsNullOrWhiteSpace(((TextBox)sender).Text))
            {
                this.SelectedDate = null;
            }
            this.HandleWatermark();
        }
    }
}
