namespace Privevex.Noah.InternalComponents
{
    using Privevex.Noah.ExternalComponents;
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaktionslogik für CustomMessageBox.xaml
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des Title von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(
                "Title",
                typeof(String),
                typeof(CustomMessageBox),
                new PropertyMetadata(null));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des LanguageID von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty LanguageIDProperty =
            DependencyProperty.Register(
                "LanguageID",
                typeof(int),
                typeof(CustomMessageBox),
                new PropertyMetadata(0));

        /// <summary>
        /// Current message box result.
        /// </summary>
        private MessageBoxResult _result = MessageBoxResult.None;

        /// <summary>
        /// DefaultResult dependency property
        /// </summary>
        public static readonly DependencyProperty DefaultResultProperty =
             DependencyProperty.Register(
                        "DefaultResult",
                        typeof(MessageBoxResult),
                        typeof(CustomMessageBox),
                        new UIPropertyMetadata(MessageBoxResult.None));

        /// <summary>
        /// Message dependency property
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register(
                        "Message",
                        typeof(string),
                        typeof(CustomMessageBox),
                        new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Caption dependency property
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
           DependencyProperty.Register(
                        "Caption",
                        typeof(string),
                        typeof(CustomMessageBox),
                        new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// MessageBoxButton dependency property
        /// </summary>
        public static readonly DependencyProperty MessageBoxButtonProperty =
             DependencyProperty.Register(
                        "MessageBoxButton",
                        typeof(MessageBoxButton),
                        typeof(CustomMessageBox),
                        new UIPropertyMetadata(MessageBoxButton.OK));

        /// <summary>
        /// MessageBoxImage dependency property
        /// </summary>
        public static readonly DependencyProperty MessageBoxImageProperty =
            DependencyProperty.Register(
                        "MessageBoxImage",
                        typeof(MessageBoxImage),
                        typeof(CustomMessageBox),
                        new UIPropertyMetadata(MessageBoxImage.None));

        /// <summary>
        /// Stellt eine Referenz auf die CustomMessageBox ab.
        /// </summary>
        internal CustomMessageBox _this;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomMessageBox"/> class.
        /// </summary>
        public CustomMessageBox()
        {
            // Loads the XAML, so the named buttons are wired to ok_Click and cancel_Click before
            // any dialog is shown.
            this.InitializeComponent();
            // Stores a reference to this same instance for internal access.
            this._this = this;
            this.Loaded += (sender, e) =>
            {
                this.imgIcon.Source = GetSystemImage(this.MessageBoxImage);
                this._ok.Content = this.MessageBoxButton == MessageBoxButton.YesNo || this.MessageBoxButton == MessageBoxButton.YesNoCancel ? "Yes" : "OK";
                this._cancel.Content = this.MessageBoxButton == MessageBoxButton.OKCancel ? "Cancel" : "No";
                this._cancel.Visibility = this.MessageBoxButton == MessageBoxButton.OK ? Visibility.Collapsed : Visibility.Visible;
            };
        }

        /// <summary>
        /// Gets result of MessageBox.
        /// </summary>
        public MessageBoxResult MessageBoxResult
        {
            // Starts as MessageBoxResult.None and stays None if the window closes without either
            // button being clicked.
            get
            {
                return this._result;
            }

            // Private, so only the button handlers in this class set the result.
            private set
            {
                this._result = value;
            }
        }

        /// <summary>
        /// Ruft den Zustand des Title von Steuerelement ab, oder legt diesen fest ab.
        /// </summary>
        public string Title
        {
            get
            {
                return (string)this.GetValue(TitleProperty);
            }

            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des LanguageID von Steuerelement ab, oder legt diesen fest ab.
        /// Verwendet in der Globalisierungsstatusverwaltung.
        /// </summary>
        public int LanguageID
        {
            get
            {
                return (int)this.GetValue(LanguageIDProperty);
            }

            set
            {
                this.SetValue(LanguageIDProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Standardergebnis der Message Box ab, oder legt diese fest.
        /// </summary>
        public MessageBoxResult DefaultResult
        {
            get
            {
                return (MessageBoxResult)this.GetValue(DefaultResultProperty);
            }

            set
            {
                this.SetValue(DefaultResultProperty, value);
            }
        }

        /// <summary>
        /// Ruft die Nachrichten ab, die innerhalb der Message Box angezeigt werden, oder 
        /// legt diese fest.
        /// </summary>
        public string Message
        {
            get
            {
                return (string)this.GetValue(MessageProperty);
            }

            set
            {
                this.SetValue(MessageProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Caption-Inhalte ab, der innerhalb der Message Box angezeigt wird, oder legt 
        /// diese fest.
        /// </summary>
        public string Caption
        {
            get
            {
                return (string)this.GetValue(CaptionProperty);
            }

            set
            {
                this.SetValue(CaptionProperty, value);
            }
        }

        /// <summary>
        /// Ruft die Schaltflächen ab, die innerhalb der Message Box angezeigt werden, oder legt diese fest.
        /// </summary>
        public MessageBoxButton MessageBoxButton
        {
            get
            {
                return (MessageBoxButton)this.GetValue(MessageBoxButtonProperty);
            }

            set
            {
                this.SetValue(MessageBoxButtonProperty, value);
            }
        }

        /// <summary>
        /// Ruft die Image ab, das innerhalb der Message Box angezeigt wird, oder legt diese fest.
        /// </summary>
        public MessageBoxImage MessageBoxImage
        {
            get
            {
                return (MessageBoxImage)this.GetValue(MessageBoxImageProperty);
            }

            set
            {
                this.SetValue(MessageBoxImageProperty, value);
            }
        }

        /// <summary>
        /// The show method
        /// </summary>
        /// <param name="message">string instance</param>
        /// <param name="caption">string instance</param>
        /// <param name="button">MessageBoxButton instance</param>
        /// <param name="icon">MessageBoxImage instance </param>
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return CustomMessageBoxHelper.Show(message, caption, button, icon);
        }

        /// <summary>
        /// Zeigt eine Message Box mit einer Meldung und ein Caption an.
        /// </summary>
        /// <param name="message">message instance</param>
        /// <returns>Eine System.Windows.MessageBoxResult, das das Ergebnis des Dialogfelds Message Box angibt.</returns>
        public static MessageBoxResult ShowDialog(string message)
        {
            // Single-message overload: no owner, empty caption, OK button, information icon, OK as
            // the default result, language 1033.
            return CustomMessageBoxHelper.ShowDialogActual(null, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK, 1033);
        }

        /// <summary>
        /// Zeigt eine Message Box mit einer Meldung, Text, Schaltflächen, Symbol und des übergeordneten Fensters an.
        /// </summary>
        /// <param name="owner">CustomMessageBox instance</param>
        /// <param name="message">message instance</param>
        /// <param name="caption">caption instance</param>
        /// <param name="button">MessageBoxButton instance</param>
        /// <param name="icon">MessageBoxImage instance</param>
        /// <param name="languageID">languageID</param>
        /// <returns>Eine System.Windows.MessageBoxResult, das das Ergebnis des Dialogfelds Message Box angibt.</returns>
        public static MessageBoxResult ShowDialog(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon, int languageID)
        {
            // Same as the overload without an owner, except that the given owner window is passed
            // along.
            return CustomMessageBoxHelper.ShowDialogActual(owner, message, caption, button, icon, MessageBoxResult.OK, languageID);
        }

        /// <summary>
        /// Zeigt eine Message Box mit einer Meldung, Text, Schaltflächen, Symbol an.
        /// </summary>
        /// <param name="message">message instance</param>
        /// <param name="caption">caption instance</param>
        /// <param name="button">MessageBoxButton instance</param>
        /// <param name="icon">MessageBoxImage instance</param>
        /// <param name="languageID">languageID</param>
        /// <returns>Eine System.Windows.MessageBoxResult, das das Ergebnis des Dialogfelds Message Box angibt.</returns>
        public static MessageBoxResult ShowDialog(string message, string caption, MessageBoxButton button, MessageBoxImage icon, int languageID)
        {
            return CustomMessageBoxHelper.ShowDialogActual(null, message, caption, button, icon, MessageBoxResult.OK, languageID);
        }

        /// <summary>
        /// Zeigt eine Message Box mit einer Meldung, Text, Schaltflächen, Symbol des übergeordneten Fensters an.
        /// </summary>
        /// <param name="message">message instance</param>
        /// <param name="caption">caption instance</param>
        /// <param name="button">MessageBoxButton instance</param>
        /// <param name="icon">MessageBoxImage instance</param>        
        /// <returns>Eine System.Windows.MessageBoxResult, das das Ergebnis des Dialogfelds Message Box angibt.</returns>
        public static MessageBoxResult ShowDialogAlwaysOnTop(string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // Uses the fixed language 1033 and no owner; this method does nothing else here to
            // keep the window on top.
            return CustomMessageBoxHelper.ShowDialogActual(null, message, caption, button, icon, MessageBoxResult.OK, 1033);
        }

        /// <summary>
        /// Zeigt eine Message Box mit einer Titel, Meldung, Text, Schaltflächen, Symbol und des übergeordneten 
        /// Fensters an.
        /// </summary>
        /// <param name="title">title instance</param>
        /// <param name="message">message instance</param>
        /// <param name="caption">caption instance</param>
        /// <param name="button">MessageBoxButton instance</param>
        /// <param name="icon">MessageBoxImage instance</param>
        /// <param name="languageID">languageID</param> 
        /// <returns>Eine System.Windows.MessageBoxResult, das das Ergebnis des Dialogfelds Message Box angibt.</returns>
        public static MessageBoxResult ShowDialogWithTitle(string title, string message, string caption, MessageBoxButton button, MessageBoxImage icon, int languageID)
        {
            // The only overload that passes a title, and the only one that uses None rather than
            // OK as the default result.
            return CustomMessageBoxHelper.ShowDialogActual(null, title, message, caption, button, icon, MessageBoxResult.None, languageID);
        }

        /// <summary>
        /// This method is to retrive the Image resource icon based on the specified icon
        /// </summary>
        /// <param name="icon">MessageBoxImage instance</param>
        /// <returns>ImageSource</returns>
        private static System.Windows.Media.ImageSource GetSystemImage(MessageBoxImage icon)
        {
            // Every MessageBoxImage value resolves to a non-null icon from SystemIconNew, because
            // the default branch falls back to the information icon.
            Icon icons;
            switch (icon)
            {
                case MessageBoxImage.Question:
                    icons = SystemIconNew.IconQuestion;
                    break;
                case MessageBoxImage.Information:
                    icons = SystemIconNew.IconInformation;
                    break;
                case MessageBoxImage.Warning:
                    icons = SystemIconNew.IconWarning;
                    break;
                case MessageBoxImage.Error:
                    icons = SystemIconNew.IconError;
                    break;
                // None, and any value not listed, show the information icon rather than no image.
                default:
                    icons = SystemIconNew.IconInformation;
                    break;
            }
            ////Get the Handle of the Icon
            return Imaging.CreateBitmapSourceFromHIcon(icons.Handle, new Int32Rect(0, 0, icons.Width, icons.Height), BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// ok clieck event
        /// </summary>
        /// <param name="sender">Object Instance</param>
        /// <param name="e">RoutedEventargs Instance</param>
        private void ok_Click(object sender, RoutedEventArgs e)
        {
            // The result must be set before DialogResult, because setting DialogResult closes a
            // modal window and the caller reads MessageBoxResult after it returns.
            this.MessageBoxResult = MessageBoxResult.OK;
            this.DialogResult = true;
        }

        /// <summary>
        /// cancel event
        /// </summary>
        /// <param name="sender">Object Instance</param>
        /// <param name="e">RoutedEventargs Instance</param>
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel still sets DialogResult to true, so callers must check MessageBoxResult, not
            // the ShowDialog bool, to tell Cancel apart from OK.
            this.MessageBoxResult = MessageBoxResult.Cancel;
            this.DialogResult = true;
        }
    }
}
