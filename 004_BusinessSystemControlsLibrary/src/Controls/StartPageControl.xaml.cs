/*
 * Code-behind for the start page view. The StartPageWidth dependency property sets the control's
 * Width on each change. The ViewUserControl base sets Language from the current culture when the
 * control is built, and Loaded sets it again from the current thread's culture. Visibility changes
 * are copied into the view model's IsVisible. Picking a recent client passes the first newly
 * selected item to the view model.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using BusinessSystemControlsLibrary.ViewModel;

namespace BusinessSystemControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for StartPageControl.xaml
    /// </summary>
    public partial class StartPageControl : ViewUserControl
    {
        /// <summary>
        /// The default is 0, and the callback runs only on changes. Width is therefore untouched
        /// until a value is set; setting 800 then gives a Width of 800.
        /// </summary>
        public static readonly DependencyProperty StartPageWidthProperty = DependencyProperty.Register("StartPageWidth", typeof(Int32), typeof(StartPageControl), new PropertyMetadata(0, new PropertyChangedCallback(OnStartPageControlChanged)));

        private static void OnStartPageControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StartPageControl startPage = d as StartPageControl;

            if (startPage != null)
                startPage.ParseStartPageWidth();
        }

        public Int32 StartPageWidth
        {
            get { return (Int32)GetValue(StartPageWidthProperty); }
            set { SetValue(StartPageWidthProperty, value); }
        }

        private void ParseStartPageWidth()
        {
            // Width is a double, so the Int32 converts without loss.
            Width = StartPageWidth;
        }


        public StartPageControl()
            : base()
        {
            InitializeComponent();
            Loaded += LocalizationInfo_Loaded;
        }

        /// <summary>
        /// When shown, the page takes the language of the current culture (chosen after the control was made).
        /// </summary>
        private void LocalizationInfo_Loaded(object sender, RoutedEventArgs e)
        {
            // IetfLanguageTag, for example en-US, gives the XmlLanguage that WPF uses to format
            // bound values such as dates and numbers.
            Language = XmlLanguage.GetLanguage(CurrentCulture.IetfLanguageTag);
        }

        public static CultureInfo CurrentCulture
        {
            get
            {
                // This is the culture of the calling thread; for the Loaded handler that is the UI
                // thread.
                return Thread.CurrentThread.CurrentCulture;
            }
        }

        /// <summary>
        /// The new visibility is pushed into the view model. A DataContext that is not a
        /// StartPageControlViewModel is ignored.
        /// </summary>
        private void ViewUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            StartPageControl startPageControl = sender as StartPageControl;
            if (startPageControl != null)
            {
                StartPageControlViewModel startPageViewModel = startPageControl.DataContext as StartPageControlViewModel;

                if (startPageViewModel != null)
                    startPageViewModel.IsVisible = (Boolean)e.NewValue;
            }
        }

        /// <summary>
        /// A recent client picked in the list becomes the active client.
        /// </summary>
        private void RecentPatients_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            StartPageControlViewModel startPageViewModel = DataContext as StartPageControlViewModel;
            // A change with no added items, such as a cleared selection, is ignored. With several
            // items added, only the first is forwarded.
            if (startPageViewModel != null && e.AddedItems.Count > 0)
                startPageViewModel.RecentPatientsSelectionChangedAction(e.AddedItems[0]);
        }
    }

    /// <summary>
    /// The view user control.
    /// </summary>
    public abstract class ViewUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewUserControl"/> class.
        /// </summary>
        protected ViewUserControl()
        {
            // This base constructor runs before the derived constructor's InitializeComponent, so
            // Language is set before the XAML content is built.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
        }
    }
}
