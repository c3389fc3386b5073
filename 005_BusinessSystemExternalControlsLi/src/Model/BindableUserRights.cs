using System.Windows;

namespace BusinessSystemExternalControlsLibrary.Model
{
    /// <summary>
    /// The current user's rights, for the views to bind: menu entries and buttons shown or hidden.
    /// </summary>
    public class BindableUserRights : ViewModelBase
    {
        private bool _setUserPassword;
        private bool _impExpNativeNoahFormat;
        private bool _impExpOtherFormat;
        private bool _viewNoahRelatedActions;
        private bool _administrationEnabled;
        private Visibility _deleteData = Visibility.Collapsed;
        private Visibility _printClientDemographicData = Visibility.Collapsed;
        private Visibility _printNoahRelatedActions = Visibility.Collapsed;
        private Visibility _instUInstModules = Visibility.Collapsed;
        private Visibility _dbAdm = Visibility.Collapsed;
        private Visibility _setupClientDemographicData = Visibility.Collapsed;
        private Visibility _viewActivityLogFile = Visibility.Collapsed;

        public bool SetUserPassword { get { return _setUserPassword; } set { SetPropertyValue(ref _setUserPassword, value, () => SetUserPassword); } }
        public bool ImpExpNativeNoahFormat { get { return _impExpNativeNoahFormat; } set { SetPropertyValue(ref _impExpNativeNoahFormat, value, () => ImpExpNativeNoahFormat); } }
        public bool ImpExpOtherFormat { get { return _impExpOtherFormat; } set { SetPropertyValue(ref _impExpOtherFormat, value, () => ImpExpOtherFormat); } }
        public bool ViewNoahRelatedActions { get { return _viewNoahRelatedActions; } set { SetPropertyValue(ref _viewNoahRelatedActions, value, () => ViewNoahRelatedActions); } }
        public bool AdministrationEnabled { get { return _administrationEnabled; } set { SetPropertyValue(ref _administrationEnabled, value, () => AdministrationEnabled); } }
        public Visibility DeleteData { get { return _deleteData; } set { SetPropertyValue(ref _deleteData, value, () => DeleteData); } }
        public Visibility PrintClientDemographicData { get { return _printClientDemographicData; } set { SetPropertyValue(ref _printClientDemographicData, value, () => PrintClientDemographicData); } }
        public Visibility PrintNoahRelatedActions { get { return _printNoahRelatedActions; } set { SetPropertyValue(ref _printNoahRelatedActions, value, () => PrintNoahRelatedActions); } }
        public Visibility InstUInstModules { get { return _instUInstModules; } set { SetPropertyValue(ref _instUInstModules, value, () => InstUInstModules); } }
        public Visibility DBAdm { get { return _dbAdm; } set { SetPropertyValue(ref _dbAdm, value, () => DBAdm); } }
        public Visibility SetupClientDemographicData { get { return _setupClientDemographicData; } set { SetPropertyValue(ref _setupClientDemographicData, value, () => SetupClientDemographicData); } }
        public Visibility ViewActivityLogFile { get { return _viewActivityLogFile; } set { SetPropertyValue(ref _viewActivityLogFile, value, () => ViewActivityLogFile); } }
    }
}
