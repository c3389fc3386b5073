/*
 * Hosts a dashboard user control and shares one DashboardControlViewModel among it and its child
 * controls. Setting DashboardService creates the view model, or reuses one already in DataContext,
 * and assigns it as DataContext of the control and of each child panel; LanguageId is passed on to
 * that view model. LaunchAction and LaunchModule just forward to SessionListControl. Load, resize
 * and the two tab radio buttons all run UpdateTabs, which shows the alert and session panels side
 * by side or as tabs. UpdateTabs caches the view model in _viewModel, and that cached instance is
 * disposed on Unloaded.
 */
using BusinessSystemExternalControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;
using System.Windows;
using System.Windows.Controls;

namespace BusinessSystemExternalControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for DashboardControl.xaml
    /// </summary>
    public partial class DashboardControl : UserControl
    {
        /// <summary>
        /// Cached by GetViewModel only when an event's sender is this control, so it stays null
        /// until Loaded or SizeChanged has run with a view model in DataContext.
        /// </summary>
        private DashboardControlViewModel _viewModel;

        public DashboardControl()
        {
            InitializeComponent();
        }

        public IDashboardService DashboardService
        {
            get { return (IDashboardService)GetValue(DashboardServiceProperty); }
            set { SetValue(DashboardServiceProperty, value); }
        }

        /// <summary>
        /// Launch an action for a certain session
        /// </summary>
        /// <param name="action"></param>
        /// <param name="customCmdLineArg"></param>
        public void LaunchAction(Action action, string customCmdLineArg)
        {
            SessionListControl.LaunchAction(action, customCmdLineArg);
        }

        /// <summary>
        /// Launch a module for within session
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="customCmdLineArg"></param>
        /// <returns>Whether succeeded</returns>
        public bool LaunchModule(int moduleId, string customCmdLineArg)
        {
            return SessionListControl.LaunchModule(moduleId, customCmdLineArg);
        }

        public static readonly DependencyProperty DashboardServiceProperty = DependencyProperty.Register(
            "DashboardService",
            typeof(IDashboardService),
            typeof(DashboardControl),
            new PropertyMetadata(null, OnDashboardServiceChanged));

        /// <summary>
        /// Clearing DashboardService (new value null) returns early and leaves the current view
        /// model in place. If DataContext already holds a view model, that instance is kept and the
        /// new service is not given to it.
        /// </summary>
        private static void OnDashboardServiceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var obj = dependencyObject as DashboardControl;
            if (obj == null)
            {
                return;
            }
            var dashboardService = dependencyPropertyChangedEventArgs.NewValue as IDashboardService;
            if (dashboardService == null)
            {
                return;
            }
            var viewModel = obj.DataContext as DashboardControlViewModel;
            if (viewModel == null)
            {
                viewModel = new DashboardControlViewModel(dashboardService, obj.SessionListControl);
                viewModel.LanguageId = obj.LanguageId;
            }
            // The chained assignment gives the same instance to the control and all four child
            // controls, so every panel binds to shared state.
            obj.DataContext = obj.DashboardToolControl.DataContext = obj.AlertListControl.DataContext = obj.AlertControl.DataContext = obj.SessionListControl.DataContext = viewModel;
        }

        public int LanguageId
        {
            get { return (int)GetValue(LanguageIdProperty); }
            set { SetValue(LanguageIdProperty, value); }
        }

        public static readonly DependencyProperty LanguageIdProperty =
            DependencyProperty.Register(
                "LanguageId", 
                typeof(int),
                typeof(DashboardControl),
                new PropertyMetadata(0, OnLanguageIdChanged));

        /// <summary>
        /// The new value reaches the view model only if one already exists. A LanguageId set before
        /// DashboardService is applied when the view model is created later.
        /// </summary>
        private static void OnLanguageIdChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var obj = dependencyObject as DashboardControl;
            if (obj == null)
            {
                return;
            }
            // NewValue is a boxed int, so HasValue is false only when the value is null.
            var languageId = dependencyPropertyChangedEventArgs.NewValue as int?;
            if (!languageId.HasValue)
            {
                return;
            }
            var viewModel = obj.DataContext as DashboardControlViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.LanguageId = languageId.Value;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateTabs(sender);
        }

        private void AlertControlRadioButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateTabs(sender);
        }

        private void SessionListControlRadioButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateTabs(sender);
        }

        /// <summary>
        /// Example: with ActualWidth 900 and an alert list 350 wide, 900 - 350 = 550 &gt; 500, so
        /// both panels show, the session list sits in column 2 and the tab strip is hidden. At 800
        /// the difference is 450, so the radio buttons decide which panel shows and the session
        /// list moves to column 1.
        /// </summary>
        private void UpdateTabs(object sender)
        {
            // Radio button clicks pass the button as sender, so they keep the view model cached
            // earlier. Without one, nothing changes.
            GetViewModel(sender);

            if (_viewModel == null)
                return;

            if (ActualWidth - AlertListControl.ActualWidth > 500)
            {
                // Width is enough, show both panels side by side
                _viewModel.AlertControlPanelVisibility = _viewModel.SessionListControlPanelVisibility = Visibility.Visible;

                _viewModel.SessionListControlPanelColumn = 2;
                TabGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // IsChecked is a nullable bool, and "== true" treats the indeterminate null state
                // as unchecked.
                _viewModel.AlertControlPanelVisibility = AlertControlRadioButton.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
                _viewModel.SessionListControlPanelVisibility = SessionListControlRadioButton.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

                _viewModel.SessionListControlPanelColumn = 1;
                TabGrid.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void GetViewModel(object sender)
        {
            var userControl = sender as DashboardControl;
            var obj = userControl?.DataContext as DashboardControlViewModel;
            if (obj != null)
            {
                _viewModel = obj;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateTabs(sender);
        }

        /// <summary>
        /// ActualWidth is 0 until layout has run, so before the control is rendered this returns
        /// 400.
        /// </summary>
        public double RecommendedStartupWidth
        {
            // Allows caller to find the max width to start with
            // Alert list + Session list with show cards
            get { return AlertListControl.ActualWidth + 400; }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only the view model cached by UpdateTabs is disposed. The field still holds the
            // reference afterwards.
            if (_viewModel != null)
            {
                _viewModel.Dispose();
            }
        }
    }
}
