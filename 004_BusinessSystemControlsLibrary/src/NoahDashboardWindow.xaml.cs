/*
 * Hosts the dashboard control and serves as the bridge between it and DashboardService. It creates
 * one service lazily and passes itself in, so the service can call back into LaunchAction,
 * LaunchModule, PatientChanged and AlertUpdated. Size and position live in static fields: they are
 * saved when a window closes and applied by the next instance, provided they keep it on screen. On
 * closing, the window can switch BusinessAPI's current patient to ExitPatientID.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PatientManagerServer;
using log4net;
using PRIVEVEX.Noah.CommonUtil;
using UserManager;
using System.ComponentModel;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ExternalComponents.View.Controls;
using Privevex.Noah.ExternalComponents.Interfaces;
using BusinessSystemExternalControlsLibrary;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.ViewModel;
using BusinessSystemExternalControlsLibrary.Controls;

namespace BusinessSystemControlsLibrary
{
    public partial class NoahDashboardWindow
    {
        private readonly BusinessAPI _businessApi;
        private readonly PatientManager _patientManager;
        private readonly UserManager.UserManager _userManager;
        private IDashboardService _dashboardService;
        private CreateFastViewWindowDelegate _createFastViewWindowDelegate;
        private Guid? _selectedAlertGUID;
        /// <summary>
        /// Static, so shared by every dashboard window in the process; all four stay null until the
        /// first window closes.
        /// </summary>
        private static double? _width, _height, _left, _top;

        public NoahDashboardWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any exception here is caught and not rethrown, so a failure leaves a partly set-up
        /// window rather than none.
        /// </summary>
        public NoahDashboardWindow(BusinessAPI businessApi, PatientManager patientManager, UserManager.UserManager userManager, CreateFastViewWindowDelegate createFastViewWindowDelegate, Guid? selectedAlertGUID, Action<int> patientChanged, Action<Guid, bool> alertUpdated)
            : this()
        {
            try
            {
                _businessApi = businessApi;
                _patientManager = patientManager;
                _userManager = userManager;
                _createFastViewWindowDelegate = createFastViewWindowDelegate;
                _selectedAlertGUID = selectedAlertGUID;
                PatientChanged = patientChanged;
                AlertUpdated = alertUpdated;
                IsClosed = false;

                InitializeComponent();
                // OnClosing sets all four together, so they are either all present or all absent.
                if (_width != null && _height != null && _left != null && _top != null)
                {
                    double SystemWidth = SystemParameters.VirtualScreenWidth;
                    double SystemHeight = SystemParameters.VirtualScreenHeight;
                    double VisibilityMargin = 10;
                    // Padding is the gap between the primary screen and its work area plus a
                    // 10-pixel margin. For example, 1920 full width and 1920 work width give 10; a
                    // 40-pixel side taskbar gives 50.
                    double SystemPadding = SystemParameters.PrimaryScreenWidth - SystemParameters.FullPrimaryScreenWidth + VisibilityMargin;
                    double menuPadding = SystemParameters.PrimaryScreenHeight - SystemParameters.FullPrimaryScreenHeight + VisibilityMargin;
                    //Width, Height
                    if (_width.Value > 0) this.Width = _width.Value;
                    if (_height.Value > 0) this.Height = _height.Value;
                    //Left, Top
                    if (_left.Value + Width > SystemPadding && _left.Value + SystemPadding < SystemWidth)
                        Left = _left.Value;
                    // Left is restored only if at least SystemPadding of the window stays visible
                    // on either side. For example, with width 800, saved left -700 and padding 10,
                    // -700+800=100>10, so it is restored. Top must be positive and at least
                    // menuPadding above the virtual screen's bottom.
                    if (_top.Value > 0 && _top.Value + menuPadding < SystemHeight)
                        Top = _top.Value;
                }
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("NoahDashboardWindow.NoahDashboardWindow: {0}", ex);
            }
        }

        public UserControl UserControl
        {
            get
            {
                return DashboardControl;
            }
        }

        public IDashboardService DashboardService
        {
            get
            {
                // Created once per window and passed this window and the selected alert GUID.
                return _dashboardService ?? (_dashboardService = new DashboardService(_businessApi, _userManager, _createFastViewWindowDelegate, this, _selectedAlertGUID));
            }
        }

        public void LaunchAction(Privevex.Noah.BusinessAPI.Action action, string customCmdLineArg)
        {
            DashboardControl.LaunchAction(action, customCmdLineArg);
        }

        public bool LaunchModule(int moduleId, string customCmdLineArg)
        {
            return DashboardControl.LaunchModule(moduleId, customCmdLineArg);
        }

        public int LanguageId
        {
            get { return _businessApi.LanguageID; }
        }

        public bool IsClosed { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first window in the process gets the recommended width; later ones keep the
            // width restored in the constructor.
            if (_width == null)
            {
                this.Width = DashboardControl.RecommendedStartupWidth;
            }
        }

        // Close button
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public int? ExitPatientID { get; set; }
        

        public Action<int> PatientChanged { get; set; }
        public Action<Guid, bool> AlertUpdated { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Position is saved before the base handler runs, so the next window reuses it.
            _width = this.Width;
            _height = this.Height;
            _left = this.Left;
            _top = this.Top;

            IsClosed = true;

            // CurrentPatient?.Id is null when no patient is current, which counts as different, so
            // the switch runs. When the ids already match, nothing is changed.
            if (ExitPatientID != null && ExitPatientID != DashboardService.BusinessAPI.CurrentPatient?.Id)
            {
                int warning;
                _businessApi.SetCurrentPatientIDEx(ExitPatientID.Value, out warning);
            }

            base.OnClosing(e);
        }
    }
}
