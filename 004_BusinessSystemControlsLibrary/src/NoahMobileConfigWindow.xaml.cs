/*
 * Edits the mobile connection settings. The constructor asks BusinessAPI for a Provision whose
 * MobileCnf holds the stored settings. The ConfigurationService created lazily by ConfigService
 * holds the values the user edits, so ConfigService must have been read, for example through a
 * binding, before OK uses configService. On OK, the edited values are compared with the stored
 * ones, and a new MobileCnf is submitted only if any compared field differs. Permissions for every
 * non-service app are then written in all cases. Any failure becomes a message box and leaves the
 * window open; only success closes it.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ExternalComponents.Interfaces;
using Privevex.Noah.ExternalComponents.Model;
using PRIVEVEX.Noah.CommonUtil;
using System;
using log4net;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.ViewModel;
using BusinessSystemExternalControlsLibrary.Controls;
using GeoLocation = Privevex.Noah.BusinessAPI.GeoLocation;

namespace BusinessSystemControlsLibrary
{
    public partial class NoahMobileConfigWindow
    {
        private readonly BusinessAPI businessApi;
        private INoahMobileConfigurationService configService;
        private readonly Provision provision;
        /// <summary>
        /// Compared with the exception's Message text to recognise one particular
        /// InvalidOperationException.
        /// </summary>
        private const string exMessage = "The .Net framework Version 4.5 is Not installed on this system";
        public NoahMobileConfigWindow()
        {
            InitializeComponent();
        }

        public NoahMobileConfigWindow(BusinessAPI businessApi) : this()
        {
            this.businessApi = businessApi;
            // The stored settings are read once here; every later OK compares against this
            // snapshot, which is replaced only by the assignment before Submit.
            provision = businessApi.ProvisionCreate();
            InitializeComponent();
        }

        public INoahMobileConfigurationService ConfigService
        {
            get { return configService ?? (configService = new ConfigurationService(businessApi)); }
        }

        /// <remarks>Used by WPF binding in XAML</remarks>
        public int LanguageId
        {
            get { return businessApi.LanguageID; }
        }

        // Helper Methods
        private static GeoLocation ToGeoLocation(NoahMobileCloudDataCenter cdc)
        {
            switch (cdc)
            {
                case NoahMobileCloudDataCenter.EU : return GeoLocation.EnableEUGDPR;
                case NoahMobileCloudDataCenter.US : return GeoLocation.DisableEUGDPR;                             
            }

            return GeoLocation.DisableEUGDPR; // US is safe assumption
        }

        //Event Handlers
        private void NoahMobileConfigurationControl_OnOk(object sender, RoutedEventArgs e)
        {
            // The window stays disabled with a wait cursor until OnConfigurationComplete restores
            // both; every exit path of this handler calls it.
            IsEnabled = false;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // this is also used later on
                ConfigurationService newConfigService = (ConfigurationService)configService;

                if (PutMobileConfiguration(newConfigService))
                {
                    bool isProvisionedAlready = newConfigService.IsProvisioned;


                    MobileCnf mobileCnf = new MobileCnf(
                        newConfigService.IsProvisioned,
                        newConfigService.IsNoahMobileCloudEnabled,
                        newConfigService.IsNoahMobileLanEnabled,
                        newConfigService.Alias,
                        newConfigService.GetDefaultAppAccessLevel(),
                        ToGeoLocation(newConfigService.DataCenter),
                        newConfigService.SupportEmail,
                        newConfigService.ProxyHost,
                        newConfigService.ProxyPort,
                        newConfigService.UseProxy,
                        isProvisionedAlready,
                        newConfigService.NoahMobileLocalHostAddr,
                        newConfigService.LocalWEVAPIAuthorizationAddr,
                        newConfigService.LocalWEVAPIResourceAddr,
                        newConfigService.ServiceAppsEnabled);

                    provision.MobileCnf = mobileCnf;
                    // Failures from Submit go to the catch blocks below, so the app permissions
                    // loop is skipped and the window stays open.
                    provision.Submit();
                }
                // This runs whether or not the settings changed. Service apps are skipped.
                foreach (NoahMobileApp app in configService.Apps)
                {
                    if (!app.IsServiceApp)
                    {
                        businessApi.PutMobileAppPermissions(
                        app.Id,
                        newConfigService.GetAppPermissions(app.AccessLevel));
                    }
                }
            }
            catch (InvalidOperationException ioe)
            {
                // Only an exact message match gets the informational text; any other
                // InvalidOperationException gets the generic error.
                if (ioe.Message == exMessage)
                {
                    l.log.WarnFormat("NoahMobileConfigWindow.NoahMobileConfigurationControl_OnOk (1): Exception caught: {0}", ioe);
                    string notNet45Message = Text.Get("MiscRes:ServerNet45");
                    string notNet45Caption = Text.Get("MiscRes:ServerNet45Caption");
                    OnConfigurationComplete(notNet45Message, notNet45Caption, false, false, MessageBoxImage.Information);
                }
                else
                {
                    l.log.ErrorFormat("NoahMobileConfigWindow.NoahMobileConfigurationControl_OnOk (2): {0}", ioe);
                    string message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailable");
                    string caption = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailableCaption");
                    OnConfigurationComplete(message, caption, false, false, MessageBoxImage.Error);
                }
                return;
            }
            catch (Exception ex)
            {
                l.log.ErrorFormat("NoahMobileConfigWindow.NoahMobileConfigurationControl_OnOk (3): Exception caught: {0}", ex);
                string message = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailable");
                string caption = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailableCaption");
                OnConfigurationComplete(message, caption, false, false, MessageBoxImage.Error);
                return;
            }
            // Success shows no message and closes the window.
            OnConfigurationComplete(null, "", true, true, MessageBoxImage.None);
        }

        /// <summary>
        /// Returns true at the first of ten compared fields that differs and false when all match.
        /// For example, if only ProxyPort changed from 8080 to 3128, all earlier checks pass and
        /// true is returned at the ProxyPort check. Other values passed to MobileCnf are not
        /// compared, so changing only those submits nothing.
        /// </summary>
        private bool PutMobileConfiguration(ConfigurationService cs)
        {
            bool retVal = false;

            if (cs.IsProvisioned != provision.MobileCnf.IsProvisioned)
                return true;
            if (cs.IsNoahMobileCloudEnabled != provision.MobileCnf.InternetEnabled)
                return true;
            if (cs.IsNoahMobileLanEnabled != provision.MobileCnf.LANEnabled)
                return true;
            if (cs.Alias != provision.MobileCnf.HostName)
                return true;
            if (ToGeoLocation(cs.DataCenter) != provision.MobileCnf.GeoLocation)
                return true;
            if (cs.SupportEmail != provision.MobileCnf.EMail)
                return true;
            if (cs.ProxyHost != provision.MobileCnf.ProxyHost)
                return true;
            if (cs.ProxyPort != provision.MobileCnf.ProxyPort)
                return true;
            if (cs.UseProxy!=provision.MobileCnf.UseProxy)
                return true;
            // The access level is compared with Equals rather than !=.
            if (!cs.GetDefaultAppAccessLevel().Equals(provision.MobileCnf.DefaultAccessLevel))
                return true;
            return retVal;
        }

        /// <summary>
        /// When called off the UI thread, it re-invokes itself with the same arguments on the
        /// application dispatcher and returns, so the cursor, message box and Close always run on
        /// that thread.
        /// </summary>
        private void OnConfigurationComplete(string message, string caption, bool close, bool hideMessage, MessageBoxImage MsgImage)
        {
            var dispatcher = Application.Current.Dispatcher;
            if (!dispatcher.CheckAccess())
            {
                dispatcher.Invoke(
                    new Action<string, string, bool, bool, MessageBoxImage>(OnConfigurationComplete),
                    message,
                    caption,
                    close,
                    hideMessage,
                    MsgImage);
                return;
            }

            Mouse.OverrideCursor = null;

            // A message is shown only when it is non-empty and hideMessage is false.
            if (!string.IsNullOrEmpty(message) && !hideMessage)
                CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MsgImage);

            IsEnabled = true;

            if (close)
                Close();
        }

        private void NoahMobileConfigurationControl_OnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
