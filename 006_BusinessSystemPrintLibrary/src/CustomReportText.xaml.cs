/*
 * A dialog window that hosts the print configuration control PrintCnfCtrl for the report
 * component. The BusinessAPI constructor builds a PrintManufacturerDataAccess, copies the server's
 * language and region, and sets the save-as-default visibility from the user's administration
 * rights. It then hands all of these to the control, which loads its configuration when it loads.
 * The Closing handler makes the control save, and CloseCommand closes the dialog with a true
 * result.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.InternalComponents;
using UserManager;
using Privevex.Noah;

namespace BusinessSystemPrintLibrary
{
    /// <summary>
    /// Interaction logic for CustomReportText.xaml
    /// </summary>
    public partial class CustomReportText : Window, INotifyPropertyChanged
    {
        #region Class Members
        BusinessAPI _businessServer;
        PrintManufacturerDataAccess _manufacturerDataAccess;
        ICommand _closeCommand;
        public event PropertyChangedEventHandler PropertyChanged;
        int _LanguageID;
        int _RegionID;
        private Visibility _SaveAsDefaultVisibility;

        #endregion Class Members

        #region Constructors

        /// <summary>
        /// Without a BusinessAPI the window has no data access and passes nothing to PrintCnfCtrl;
        /// language and region start at 1.
        /// </summary>
        public CustomReportText()
        {
            InitializeComponent();
            LanguageID = 1;
            RegionID = 1;
            SetSaveAsDefaultVisibility();
        }

        /// <summary>
        /// Visible only when the user's permission for ADMINISTRATION is at least UPDATE. Otherwise
        /// it is Hidden, which still keeps its layout space.
        /// </summary>
        void SetSaveAsDefaultVisibility()
        {
            if (Global.GetSecurity(Global.FUNCTIONS.ADMINISTRATION) >= Global.PERMISSION.UPDATE)
                SaveAsDefaultVisibility = System.Windows.Visibility.Visible;
            else
                SaveAsDefaultVisibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Configures the report print settings (component Report) of the logged-in user in the
        /// business system's language and region.
        /// </summary>
        public CustomReportText(ref BusinessAPI businessServer)
        {
            InitializeComponent();
            _businessServer = businessServer;
            // Global.BusinessApi is static, so this replaces the server seen by all other code
            // that reads it; PrintCfgManager sets it the same way.
            Global.BusinessApi = businessServer;
            ManufacturerDataAccess = new PrintManufacturerDataAccess(businessServer);
            LanguageID = businessServer.LanguageID;
            RegionID = businessServer.RegionID;
            ComponentName = ComponentName.Report;
            // Must run before the hand-over below, which copies this visibility into the control.
            SetSaveAsDefaultVisibility();
            // The control loads the configuration when it is loaded, from these.
            PrintCnfCtrl.ManufacturerDataAccess = ManufacturerDataAccess;
            PrintCnfCtrl.LanguageID = LanguageID;
            PrintCnfCtrl.RegionID = RegionID;
            PrintCnfCtrl.ComponentName = ComponentName;
            PrintCnfCtrl.SaveAsDefaultVisibility = SaveAsDefaultVisibility;
        }

        #endregion Constructors

        #region Event Handler

        void CustomReportText_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The control saves on every close. Any exception from Save passes on to whoever
                // closed the window.
                PrintCnfCtrl.Save();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Event Handler

        #region Properties
        public ICommand CloseCommand
        {
            get
            {
                // Created on first access and reused afterwards, so every binding gets the same
                // command.
                if (_closeCommand == null)
                    _closeCommand = new RelayCommand(param => this.OnCloseCommand(param));

                return _closeCommand;
            }
        }


        #endregion Properties

        #region Implementation Method
        private void OnCloseCommand(object obj)
        {
            // Setting DialogResult closes the window. WPF allows this only for a window opened
            // with ShowDialog and throws InvalidOperationException otherwise.
            this.DialogResult = true;
        }
        #endregion Implemetation Method

        #region Notify Property Changed
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged with this window as sender, and only when a handler is
            // attached.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion Notify Property Changed

        #region Method
        void ControlsErrorHandler(object sender, EventArgs eventArgs)
        {
        }
        #endregion Method

        #region Properties
        public int LanguageID
        {
            get { return _LanguageID; }
            set
            {
                // Assigns only on change and raises no PropertyChanged, so bindings to this
                // property are not refreshed.
                if (_LanguageID != value)
                {
                    _LanguageID = value;
                }
            }
        }
        public int RegionID
        {
            get { return _RegionID; }
            set
            {
                if (_RegionID != value)
                {
                    _RegionID = value;
                }
            }
        }

        public Visibility SaveAsDefaultVisibility
        {
            get
            {
                return _SaveAsDefaultVisibility;
            }
            set
            {
                _SaveAsDefaultVisibility = value;
            }
        }
        #endregion Properties

        #region IPrintConfigControl Members
        public IManufacturerDataAccess ManufacturerDataAccess
        {
            get { return _manufacturerDataAccess; }
            // The setter casts, so an IManufacturerDataAccess that is not a
            // PrintManufacturerDataAccess throws InvalidCastException; null passes the cast.
            set { _manufacturerDataAccess = (PrintManufacturerDataAccess)value; }
        }
        public string MsgBoxCaption { get; set; }
        public ComponentName ComponentName { get; set; }
        #endregion
    }
}
