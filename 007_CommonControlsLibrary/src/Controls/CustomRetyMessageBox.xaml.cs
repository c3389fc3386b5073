/*
 * Shows a modal message window with OK, retry and cancel buttons and maps the clicked button to a
 * MessageBoxResult. Show fills in the text, chooses the button set and an error icon, and waits on
 * ShowDialog. Each button handler assigns MessageBoxResult, whose setter sets DialogResult and so
 * closes the window. On load, the window finds its template's close and title parts, matches the
 * close button to the cancel button's visibility, and allows dragging by the title.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CommonControlsLibrary.Controls
{
	public partial class CustomRetyMessageBox : Window
	{
        public CustomRetyMessageBox()
		{
            InitializeComponent();
		}

        /// <summary>
        /// Retry comes back as Yes and OK as OK. Cancel, or closing the window without a button,
        /// makes ShowDialog return false, which is reported as Cancel.
        /// </summary>
        public static System.Windows.MessageBoxResult Show(string message, string caption)
        {
            CustomRetyMessageBox mb = new CustomRetyMessageBox();
            mb.tbMessage.Text = message;
            mb.tbCaption.Text = caption;
            mb.MessageBoxButton = System.Windows.MessageBoxButton.OKCancel;
            mb.imgIcon.Source = GetSystemImage(MessageBoxImage.Hand);
            if (false == mb.ShowDialog())
                return MessageBoxResult.Cancel;
            else
                return mb.MessageBoxResult;
        }

        /// <summary>
        /// Hand, Exclamation and Asterisk share their enum values with Error, Warning and
        /// Information, so those names map too; None and other values return null.
        /// </summary>
        private static System.Windows.Media.ImageSource GetSystemImage(MessageBoxImage icon)
        {
            System.Drawing.Icon iconValue = null;
            switch (icon)
            {
                case MessageBoxImage.Hand:
                    iconValue = System.Drawing.SystemIcons.Error;
                    break;
                case MessageBoxImage.Exclamation:
                    iconValue = System.Drawing.SystemIcons.Exclamation;
                    break;
                case MessageBoxImage.Asterisk:
                    iconValue = System.Drawing.SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    iconValue = System.Drawing.SystemIcons.Question;
                    break;
            }
            if (iconValue == null)
                return null;

            // Converts the GDI icon handle to a WPF bitmap, using Int32Rect.Empty to take the
            // whole icon.
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(iconValue.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }

        public static readonly DependencyProperty DefaultResultProperty = DependencyProperty.Register("DefaultResult", typeof(MessageBoxResult), typeof(CustomRetyMessageBox), new UIPropertyMetadata(MessageBoxResult.None));
        
        public MessageBoxResult DefaultResult
        {
            get
            {
                return (MessageBoxResult)GetValue(CustomRetyMessageBox.DefaultResultProperty);
            }
            // Only Cancel, None and OK change the default button. The switch runs only through
            // this CLR setter, not when a binding or style sets the dependency property.
            set
            {
                SetValue(CustomRetyMessageBox.DefaultResultProperty, value);
                switch (value)
                {
                    case MessageBoxResult.Cancel:
                        _cancel.IsDefault = true;
                        break;
                    case MessageBoxResult.None:
                        _retry.IsDefault = true;
                        break;
                    case MessageBoxResult.OK:
                        _ok.IsDefault = true;
                        break;
                }
            }
        }

        public static readonly DependencyProperty MessageBoxButtonProperty = DependencyProperty.Register("MessageBoxButton", typeof(MessageBoxButton), typeof(CustomRetyMessageBox), new UIPropertyMetadata(MessageBoxButton.OK));

        public MessageBoxButton MessageBoxButton
        {
            get
            {
                return (MessageBoxButton)GetValue(CustomRetyMessageBox.MessageBoxButtonProperty);
            }
            set
            {
                SetValue(CustomRetyMessageBox.MessageBoxButtonProperty, value);
                // OK shows only the OK button, and OKCancel shows all three, retry included. Other
                // values leave the visibility set in XAML, and as with DefaultResult this runs
                // only through the CLR setter.
                switch (value)
                {
                    case MessageBoxButton.OK:
                        _ok.Visibility = Visibility.Visible;
                        break;
                    case MessageBoxButton.OKCancel:
                        _ok.Visibility = Visibility.Visible;
                        _cancel.Visibility = Visibility.Visible;
                        _retry.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        private MessageBoxResult _result;

        public MessageBoxResult MessageBoxResult
        {
            get { return _result; }
            // Setting DialogResult on a window opened with ShowDialog closes it, so any assignment
            // here ends the dialog; only Cancel yields false.
            private set
            {
                _result = value;

                if (MessageBoxResult.Cancel == _result)
                    this.DialogResult = false;
                else
                    this.DialogResult = true;
            }
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.OK;
        }

        private void retry_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Yes;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
        }

        private Button _close;
        private FrameworkElement _title;

        /// <summary>
        /// Each template part may be absent, so each lookup is null-checked. With the cancel button
        /// hidden, the close part stops being the cancel button, so Escape no longer triggers it.
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            _close =
                (Button)this.Template.FindName("PART_Close", this);
            if (_close != null)
            {
                if (!_cancel.IsVisible) _close.IsCancel = false;
            }

            _title =
                (FrameworkElement)this.Template.FindName("PART_Title", this);
            if (_title != null)
            {
                _title.MouseLeftButtonDown +=
                    new System.Windows.Input.MouseButtonEventHandler(title_MouseLeftButtonDown);
            }
        }

        /// <summary>
        /// DragMove moves the window while the left mouse button stays pressed on the title part.
        /// </summary>
        private void title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
	}
}
