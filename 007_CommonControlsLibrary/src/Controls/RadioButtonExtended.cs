using System.Windows;
using System.Windows.Controls;

namespace CommonControlsLibrary.Controls
{
    /// <summary>
    /// A radio button whose checked state binds through IsCheckedReal: a plain IsChecked binding is
    /// dropped when another button of the group unchecks this one, IsCheckedReal follows both ways.
    /// </summary>
    public class RadioButtonExtended : RadioButton
    {
        public static readonly DependencyProperty IsCheckedRealProperty = DependencyProperty.Register("IsCheckedReal", typeof(bool), typeof(RadioButtonExtended),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsCheckedRealChanged));

        public RadioButtonExtended()
        {
            Checked += (sender, e) => IsCheckedReal = true;
            Unchecked += (sender, e) => IsCheckedReal = false;
        }

        public bool IsCheckedReal
        {
            get { return (bool)GetValue(IsCheckedRealProperty); }
            set { SetValue(IsCheckedRealProperty, value); }
        }

        private static void OnIsCheckedRealChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((RadioButtonExtended)obj).IsChecked = (bool)args.NewValue;
        }
    }

    /// <summary>
    /// The check box the export options window shows beside its RadioButtonExtended options.
    /// </summary>
    public class CheckBoxExtended : CheckBox
    {
        public bool IsCheckedReal
        {
            get { return IsChecked == true; }
        }
    }
}
