/*
 * Offers a fixed palette of colours in an items control named Picker and keeps two dependency
 * properties, SelectedColor and SelectedBrush, in step with each other. Setting either one updates
 * the other. A colour change also adds the colour to the palette if absent and raises the bubbling
 * ColorChanged routed event with the old and new values. A static HSV-to-RGB helper and a one-way
 * Color-to-Brush value converter sit alongside the control.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace CommonControlsLibrary.Controls
{
    public partial class ComboColorPickerControl : UserControl
    {
        #region Dependency propeties

        public static readonly DependencyProperty
            SelectedColorProperty =
            DependencyProperty.Register(
            "SelectedColor", typeof(Color),
            typeof(ComboColorPickerControl),
            new FrameworkPropertyMetadata(
                new PropertyChangedCallback(
                    OnSelectedColorChanged)));


        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static void OnSelectedColorChanged(
                            DependencyObject obj,
                            DependencyPropertyChangedEventArgs args)
        {
            ComboColorPickerControl ctrl = obj as ComboColorPickerControl;

            Color newValue = (Color)args.NewValue;
            Color oldValue = (Color)args.OldValue;

            if (newValue == oldValue) return;
            
            // A colour not already in the palette is appended so the picker can show it. That
            // extra entry stays until InitializeColors clears the items.
            if (ctrl.Picker.SelectedValue == null || (Color)ctrl.Picker.SelectedValue != newValue)
            {
                if (!ctrl.Picker.Items.Contains(newValue))
                {
                    ctrl.Picker.Items.Add(newValue);
                }
            }
            // Setting the brush re-enters OnSelectedBrushChanged, which finds the colours already
            // equal and stops, so the two callbacks do not loop.
            ctrl.SelectedBrush = new SolidColorBrush(newValue);
            ctrl.OnColorChanged(oldValue, newValue);
        }

        public static readonly DependencyProperty
            SelectedBrushProperty =
            DependencyProperty.Register(
            "SelectedBrush", typeof(Brush),
            typeof(ComboColorPickerControl),
            new FrameworkPropertyMetadata(
                new PropertyChangedCallback(
                    OnSelectedBrushChanged)));
        
        public Brush SelectedBrush
        {
            get { return (Brush)GetValue(SelectedBrushProperty); }
            set { SetValue(SelectedBrushProperty, value); }
        }

        private static void OnSelectedBrushChanged(
                  DependencyObject obj,
                  DependencyPropertyChangedEventArgs args)
        {
            ComboColorPickerControl ctrl = (ComboColorPickerControl)obj;

            // The value must be a non-null SolidColorBrush, since the cast and the Color read are
            // applied to it directly.
            var newBrush = (SolidColorBrush)args.NewValue;
            var newColor = newBrush.Color;

            // Comparing first ends the brush-to-colour-to-brush cycle: the colour callback builds
            // a new brush with the same colour, and this check stops there.
            if (ctrl.SelectedColor != newColor)
            {
                ctrl.SelectedColor = newColor;
            }
        }

        #endregion
        /// <summary>
        /// Bubbles, so an ancestor element can handle ColorChanged without holding a reference to
        /// the control.
        /// </summary>
        public static readonly RoutedEvent ColorChangedEvent
            = EventManager.RegisterRoutedEvent(
            "ColorChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Color>),
            typeof(ComboColorPickerControl));

        // Provide CLR accessors for the event
        public event RoutedPropertyChangedEventHandler<Color> ColorChanged
        {
            add { AddHandler(ColorChangedEvent, value); }
            remove { RemoveHandler(ColorChangedEvent, value); }
        }

        /// <summary>
        /// Virtual so a subclass can act on colour changes; the base version raises the routed
        /// event from this control.
        /// </summary>
        protected virtual void OnColorChanged(Color oldValue, Color newValue)
        {
            var args =
                new RoutedPropertyChangedEventArgs<Color>(
                    oldValue, newValue);

            args.RoutedEvent = ComboColorPickerControl.ColorChangedEvent;
            this.RaiseEvent(args);
        }

        public ComboColorPickerControl()
        {
            this.InitializeComponent();
            this.InitializeColors();
        }

        
        /// <summary>
        /// Public so callers can reset the palette. Clearing first drops any colours added by
        /// OnSelectedColorChanged, then the 25 fixed entries are restored in this order.
        /// </summary>
        public void InitializeColors()
        {
            this.Picker.Items.Clear();

            AddColor(Colors.Red);
            AddColor(Colors.Orange);
            AddColor(Colors.PeachPuff);
            AddColor(Colors.Yellow);
            AddColor(Colors.Green);
            AddColor(Colors.Teal);
            AddColor(Colors.Olive);
            AddColor(Colors.Blue);
            AddColor(Colors.Purple);
            AddColor(Colors.Maroon);
            AddColor(Colors.SteelBlue);
            AddColor(Color.FromRgb(107, 121, 148));
            AddColor(Colors.Gray);
            AddColor(Colors.DarkGray);
            AddColor(Colors.Black);
            AddColor(Colors.DarkRed);
            AddColor(Colors.DarkOrange);
            AddColor(Color.FromRgb(199, 153, 48));
            AddColor(Color.FromRgb(185, 179, 0));
            AddColor(Colors.DarkGreen);
            AddColor(Color.FromRgb(0, 130, 80));
            AddColor(Color.FromRgb(119, 139, 69));
            AddColor(Colors.DarkBlue);
            AddColor(Color.FromRgb(181, 161, 226));
            AddColor(Color.FromRgb(77, 37, 57));
        }

        private void AddColor(Color c)
        {
            this.Picker.Items.Add(c);
        }

        /// <summary>
        /// Expects hue, sat and val in the range 0 to 1; hue 1 is treated as 0 so it lands in the
        /// first sector. Example: hue 0.5, sat 1, val 1 gives scaled hue 3, so i is 3, f is 0, p is
        /// 0 and q is 1. That yields r 0, g 1, b 1, which is RGB (0, 255, 255).
        /// </summary>
        public static Color HsvToColor(double hue, double sat, double val)
        {
            double r = 0;
            double g = 0;
            double b = 0;

            // Zero saturation gives a grey whose three channels all equal val.
            if (sat == 0)
            {
                r = val;
                g = val;
                b = val;
            }
            else
            {
                if (hue == 1)
                {
                    hue = 0;
                }
                hue = hue * 6;
                int i = (int)Math.Floor(hue);
                double f = hue - i;
                double p = val * (1 - sat);
                double q = val * (1 - sat * f);
                double t = val * (1 - sat * (1 - f));
                switch (i)
                {
                    case 0:
                        r = val;
                        g = t;
                        b = p;
                        break;
                    case 1:
                        r = q;
                        g = val;
                        b = p;
                        break;
                    case 2:
                        r = p;
                        g = val;
                        b = t;
                        break;
                    case 3:
                        r = p;
                        g = q;
                        b = val;
                        break;
                    case 4:
                        r = t;
                        g = p;
                        b = val;
                        break;
                    case 5:
                        r = val;
                        g = p;
                        b = q;
                        break;
                    // A hue outside 0 to 1 gives a sector outside 0 to 5, which leaves all
                    // channels at 0 and produces black.
                    default:
                        break;
                }
            }
            // The byte casts truncate, so a channel of 0.5 becomes 127 rather than 128.
            return Color.FromRgb((byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
        }
    }

    [System.Windows.Data.ValueConversion(typeof(Color), typeof(Brush))]
    public class ColorToBrushConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Returns null unless the target type is exactly Brush and the value is a Color; a target
        /// declared as a Brush subclass also gets null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(System.Windows.Media.Brush))
                return null;

            if (!(value is System.Windows.Media.Color))
                return null;

            return new System.Windows.Media.SolidColorBrush((Color)value);
        }

        /// <summary>
        /// Converting back throws, so bindings using this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
