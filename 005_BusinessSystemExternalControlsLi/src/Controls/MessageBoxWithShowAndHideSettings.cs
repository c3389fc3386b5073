/*
 * Defines a lookless message box window whose look comes from a default style keyed to its own
 * type. When the template is applied, the named image and OK button parts are looked up. The image
 * gets the system information icon converted to a WPF image source, and the button is wired to
 * close the window. Caption, Message, NeverShowMeText and NeverShowMeAgain are dependency
 * properties so the template can bind to them, with NeverShowMeAgain defaulting to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BusinessSystemExternalControlsLibrary.Controls
{
    /// <summary>
    /// These names must match the template's element names. A missing or mismatched part is found
    /// as null, and the property setters then skip it.
    /// </summary>
    [TemplatePart(Name = ImageIconPart, Type = typeof(Image))]
    [TemplatePart(Name = OkButtonPart, Type = typeof(Button))]
    public class MessageBoxWithShowAndHideSettings : Window
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(string),
            typeof(MessageBoxWithShowAndHideSettings), new PropertyMetadata(null));
        
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register(nameof(Message), typeof(string),
            typeof(MessageBoxWithShowAndHideSettings), new PropertyMetadata(null));
        
        public static readonly DependencyProperty NeverShowMeTextProperty =
            DependencyProperty.Register(nameof(NeverShowMeText), typeof(string),
            typeof(MessageBoxWithShowAndHideSettings), new PropertyMetadata(null));

        public static readonly DependencyProperty NeverShowMeAgainProperty = DependencyProperty.Register(
            nameof(NeverShowMeAgain), typeof(bool), typeof(MessageBoxWithShowAndHideSettings), new PropertyMetadata(false));

        private const string ImageIconPart = "PART_ImageIcon";
        private const string OkButtonPart = "PART_OkButton";

        private Image _iconImage;
        private Button _okButton;
        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up a style keyed by this type instead of
        /// Window's. Without it the template parts would never be created.
        /// </summary>
        static MessageBoxWithShowAndHideSettings()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MessageBoxWithShowAndHideSettings),
                new FrameworkPropertyMetadata(typeof(MessageBoxWithShowAndHideSettings)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The "as" casts yield null when a part is absent or has another type. Both setters
            // handle null.
            IconImage = this.GetTemplateChild(ImageIconPart) as Image;
            OkButton = this.GetTemplateChild(OkButtonPart) as Button;
        }
        
        public Image IconImage
        {
            get { return _iconImage; }
            set
            {
                _iconImage = value;
                // The icon is fixed as Asterisk, which GetSystemImage maps to the system
                // Information icon.
                if (_iconImage != null)
                {
                    // assume it's information as currently you can't set a value!
                    _iconImage.Source = GetSystemImage(MessageBoxImage.Asterisk);
                }
            }
        }

        public Button OkButton
        {
            get { return _okButton; }
            set
            {
                // if already instantiated un-register the events
                if (_okButton != null)
                    _okButton.Click -= OnOkButtonClicked;

                _okButton = value;
                // set up the new dialog result button
                if (_okButton != null)
                    _okButton.Click += OnOkButtonClicked;
            }
        }

        void OnOkButtonClicked(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult. Any checkbox state stays in NeverShowMeAgain
            // for whoever opened the window.
            this.Close();
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string NeverShowMeText
        {
            get { return (string)GetValue(NeverShowMeTextProperty); }
            set { SetValue(NeverShowMeTextProperty, value); }
        }

        public bool NeverShowMeAgain
        {
            get { return (bool)GetValue(NeverShowMeAgainProperty); }
            set { SetValue(NeverShowMeAgainProperty, value); }
        }

        /// <summary>
        /// Only four values are mapped. Since Error and Stop alias Hand, Warning aliases
        /// Exclamation and Information aliases Asterisk, those also match, while None returns null.
        /// </summary>
        private static ImageSource GetSystemImage(MessageBoxImage icon)
        {
            System.Drawing.Icon systemIcon = null;
            switch (icon)
            {
                case MessageBoxImage.Hand:
                    systemIcon = System.Drawing.SystemIcons.Error;
                    break;
                case MessageBoxImage.Exclamation:
                    systemIcon = System.Drawing.SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Asterisk:
                    systemIcon = System.Drawing.SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    systemIcon = System.Drawing.SystemIcons.Question;
                    break;
            }
            // An empty Int32Rect converts the whole icon, and FromEmptyOptions keeps its native
            // size.
            return systemIcon == null
                ? null
                : Imaging.CreateBitmapSourceFromHIcon(systemIcon.Handle, new Int32Rect(), BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
