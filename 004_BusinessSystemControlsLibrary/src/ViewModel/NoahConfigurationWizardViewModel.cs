/*
 * Backs a configuration wizard page: it holds the chosen server mode, the server name, the
 * internet-update flags and the language and region picks, and raises a change notification for
 * each. The mode setters and the server-name setter all feed one validity flag,
 * IsNoahServerTypeSelected, so the page can tell whether the current choice is usable. The
 * constructor fills the language and region lists from the given settings. It then preselects the
 * entries that match the current culture, falling back to LCID 1033. Two lazily created commands
 * open a modal server locator and test connectivity to the named server, reporting the outcome in
 * a message box.
 */
using BusinessSystemExternalControlsLibrary;
using CommonControlsLibrary.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BusinessSystemControlsLibrary.ViewModel
{
    public class NoahConfigurationWizardViewModel : ViewModelBase
    {
        /// <summary>
        /// Mode flags. The mode setters further down may change the validity flag as a side effect,
        /// so that flag reflects the last mode change rather than all the flags together.
        /// </summary>
        private bool _isStandalone;
        private bool _isRemoteNoahServer;

        private bool _isNoahServerTypeSelected;
        private bool _isNoahES;
        private bool _isLocalOrRemoteNoahServer;
        private bool _isProcessing = false;

        private bool _useInternetUpdate;
        private bool _useInternetUpdateServer;

        #region Commands 
        private ICommand _browseNoahServerCommand;
        private ICommand _testNoahServerCommand;
        #endregion

        private string _noahServerName;

        private List<Language> _languages;
        private Language _selectedLanguage;

        private List<Language> _regions;
        private Language _selectedRegion;

        /// <summary>
        /// Kept from the constructor. Only its language list and region list are read, and only
        /// once, at construction.
        /// </summary>
        private LanguageSettings _languageSettings;

        /// <summary>
        /// Set to true for the connection test in OnTestNoahServerCommand, and cleared before its
        /// message box is shown, on both the success and the exception path.
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                return _isProcessing;
            }

            set
            {
                if ( _isProcessing != value)
                {
                    _isProcessing = value;
                    OnPropertyChanged( "IsProcessing" );
                }
            }
        }

        public bool IsStandalone
        {
            get
            {
                return _isStandalone;
            }

            // Any change, to true or to false, marks the selection valid. Nothing here clears the
            // other mode flags.
            set
            {
                if ( _isStandalone != value )
                {
                    _isStandalone = value;

                    // Stand-alone mode is always valid, assume that user wants to work in that mode
                    IsNoahServerTypeSelected = true;

                    OnPropertyChanged("IsStandalone");
                }
            }
        }

        public bool UseInternetUpdate
        {
            get
            {
                return _useInternetUpdate;
            }

            set
            {
                if ( _useInternetUpdate != value )
                {
                    _useInternetUpdate = value;
                    OnPropertyChanged("UseInternetUpdate");
                }
            }
        }

        public bool UseInternetUpdateServer
        {
            get
            {
                return _useInternetUpdateServer;
            }
            set
            {
                if (_useInternetUpdateServer != value)
                {
                    _useInternetUpdateServer = value;
                    OnPropertyChanged("UseInternetUpdateServer");
                }
            }
        }

        public bool IsRemoteNoahServer
        {
            get
            {
                return _isRemoteNoahServer;
            }

            // Only ever clears the validity flag, and only when no server name is set; if a name
            // is already present the flag keeps its prior value. Example: selecting this mode with
            // an empty name sets the flag to false, and a later NoahServerName of "SRV1" sets it
            // to true through that setter.
            set
            {
                if (_isRemoteNoahServer != value)
                {
                    _isRemoteNoahServer = value;

                    // The selection is only valid if a server is selected
                    if (String.IsNullOrEmpty(this.NoahServerName))
                    {
                        IsNoahServerTypeSelected = false;
                    }

                    OnPropertyChanged("IsRemoteNoahServer");
                }
            }
        }


        public bool IsNoahES
        {
            get
            {
                return _isNoahES;
            }

            set
            {
                if (_isNoahES != value)
                {
                    _isNoahES = value;

                    // The selection is always valid since the local server is automatically selected
                    IsNoahServerTypeSelected = true;

                    OnPropertyChanged("IsNoahES");
                }
            }
        }


        public bool IsLocalOrRemoteNoahServer
        {
            get
            {
                return _isLocalOrRemoteNoahServer;
            }

            // Any change, including back to false, sets both the validity flag and
            // UseInternetUpdateServer to true. UseInternetUpdateServer only notifies on a real
            // change, so nothing is raised for it if it is already true.
            set
            {
                if (_isLocalOrRemoteNoahServer != value)
                {
                    _isLocalOrRemoteNoahServer = value;

                    // Setting this also sets UseInternetUpdateServer.
                    IsNoahServerTypeSelected = true;

                    UseInternetUpdateServer = true;

                    OnPropertyChanged("IsLocalOrRemoteNoahServer");
                }
            }
        }

        /// <summary>
        /// Has a valid Noah configuration wizard choice been done
        /// </summary>
        public bool IsNoahServerTypeSelected
        {
            get
            {
                return _isNoahServerTypeSelected;
            }

            // Written by the mode setters and the server-name setter. Because it notifies only on
            // a real change, repeated writes of the same value raise no events.
            set
            {
                if (_isNoahServerTypeSelected != value)
                {
                    _isNoahServerTypeSelected = value;
                    OnPropertyChanged("IsNoahServerTypeSelected");
                }
            }
        }

        public string NoahServerName
        {
            get
            {
                return _noahServerName;
            }

            set
            {
                // Example: changing "" to "SRV1" sets the validity flag to true, and changing
                // "SRV1" to null or "" sets it to false. Null and empty both count as no server,
                // whatever mode is selected.
                if (_noahServerName != value)
                {
                    _noahServerName = value;

                    // The selection is only valid if a server is selected
                    if (String.IsNullOrEmpty(_noahServerName))
                    {
                        IsNoahServerTypeSelected = false;
                    }
                    else
                    {
                        IsNoahServerTypeSelected = true;
                    }

                    OnPropertyChanged("NoahServerName");
                }
            }
        }

        public List<Language> Languages
        {
            get
            {
                return _languages;
            }
            set
            {
                // This compares references, so assigning the same list instance after editing it
                // raises no notification.
                if (_languages != value)
                {
                    _languages = value;
                    OnPropertyChanged("Languages");
                }
            }
        }

        public List<Language> Regions
        {
            get
            {
                return _regions;
            }
            set
            {
                if (_regions != value)
                {
                    _regions = value;
                    OnPropertyChanged("Regions");
                }
            }
        }

        public Language SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }
            set
            {
                if (_selectedLanguage != value)
                {
                    _selectedLanguage = value;
                    OnPropertyChanged("SelectedLanguage");
                }
            }
        }

        public Language SelectedRegion
        {
            get
            {
                return _selectedRegion;
            }
            set
            {
                if (_selectedRegion != value)
                {
                    _selectedRegion = value;
                    OnPropertyChanged("SelectedRegion");
                }
            }
        }

        #region Commands

        public ICommand BrowseNoahServerCommand
        {
            get
            {
                // Created on first read and then reused, so every binding gets the same command
                // instance. The handler ignores its parameter.
                if ( _browseNoahServerCommand == null )
                {
                    _browseNoahServerCommand = new DelegateCommand<object>( param => this.OnBrowseNoahServerCommand(param), false);
                }

                return _browseNoahServerCommand;
            }
        }

        public ICommand TestNoahServerCommand
        {
            get
            {
                if ( _testNoahServerCommand == null )
                {
                    // Uses the same lazy creation as BrowseNoahServerCommand.
                    _testNoahServerCommand = new DelegateCommand<object>(param => this.OnTestNoahServerCommand(param), false);
                }

                return _testNoahServerCommand;
            }
        }
        #endregion

        /// <summary>
        /// languageSettings must not be null. The two list assignments go through the property
        /// setters, so each raises its notification. The preselection runs last because it reads
        /// both lists.
        /// </summary>
        public NoahConfigurationWizardViewModel( LanguageSettings languageSettings )
        {
            _languageSettings = languageSettings;
            this.Languages = _languageSettings.Languages;
            this.Regions = _languageSettings.GetAllRegions();
            SelectedLanguageAndRegion();
        }

        /// <summary>
        /// Preselects a language and a region from CultureInfo.CurrentCulture, trying an exact LCID
        /// first, then the two-letter ISO code, then LCID 1033. Does nothing when the language list
        /// is null or empty, leaving both selections null. Any exception in the lookups drops to
        /// the catch block, which applies the 1033 fallback to both lists.
        /// </summary>
        private void SelectedLanguageAndRegion()
        {
            if ( Languages == null || Languages.Count == 0 )
            {
                return;
            }
            try
            {
                CultureInfo ci = CultureInfo.CurrentCulture;
                if (log4net.l.log.IsInfoEnabled) log4net.l.log.InfoFormat("NoahConfigurationWizardViewModel.SelectedLanguageAndRegion: CurrentCulture.LCID {0} {1}", ci.LCID, ci.Name);

                // By default the current culture is selected

                Language selectedItem = this.Languages.Find(x => x.ID == ci.LCID);
                if (selectedItem == null)
                {
                    int parentLanguage = ci.LCID;
                    string twoCharCode = ci.TwoLetterISOLanguageName;
                    if (log4net.l.log.IsInfoEnabled) log4net.l.log.InfoFormat("NoahConfigurationWizardViewModel.SelectedLanguageAndRegion: Language not supported {0} try {1}", parentLanguage, twoCharCode);
                    
                    // Inside this branch, every English culture without its own entry maps to
                    // 1033. Example: en-IE (LCID 6153) has no entry and its two-letter code is en,
                    // so US English is chosen rather than any other English entry.
                    if (twoCharCode == "en")
                    {
                        selectedItem = this.Languages.Find(x => x.ID == 1033);
                    }
                    else
                    {
                        // parentLanguage holds the same LCID already searched above, so any match
                        // here comes from the two-letter comparison. That comparison builds a
                        // CultureInfo for each entry and takes the first whose language code
                        // matches. Example: de-AT without its own entry picks the first entry
                        // whose culture's language is de.
                        selectedItem = this.Languages.Find(x => x.ID == parentLanguage) ??
                                       this.Languages.Find(x => new CultureInfo(x.ID).TwoLetterISOLanguageName == twoCharCode);//try finding by twochar if parentlanguage is not a key result i.e in en-ie where there isn't an en-ie language
                    }
                }
                if (selectedItem == null)
                {
                    selectedItem = this.Languages.Find(x => x.ID == 1033);//default to US English if all else fails
                }
                this.SelectedLanguage = selectedItem;
                if (log4net.l.log.IsInfoEnabled) log4net.l.log.InfoFormat("NoahConfigurationWizardViewModel.SelectedLanguageAndRegion: SelectedLanguage {0} {1}", selectedItem.ID, selectedItem.Name);

                // The region lookup starts again from the culture's LCID. When that fails, regions
                // fall back by country code rather than by language code.
                Language selectedRegion = this.Regions.Find(x => x.ID == ci.LCID);
                if (selectedRegion == null)
                {
                    // Takes the text after the last hyphen of the culture name, so en-IE gives IE.
                    // RegionInfo then yields the country code IE, and each region entry's LCID is
                    // turned into a RegionInfo to compare against it.
                    var parentRegion = ci.Name.Split('-').LastOrDefault(); // all regions are in LanguageSettings in the form en or en-us
                    RegionInfo ri = new RegionInfo(parentRegion);
                    string twoCharCode = ri.TwoLetterISORegionName;
                    if (log4net.l.log.IsInfoEnabled) log4net.l.log.InfoFormat("NoahConfigurationWizardViewModel.SelectedLanguageAndRegion: Language not supported {0} try {1}", parentRegion, twoCharCode);

                    selectedRegion = this.Regions.Find(x => new RegionInfo(x.ID).TwoLetterISORegionName == twoCharCode); // i.e en-ie does not exist
                }
                if (selectedRegion == null)
                {
                    selectedRegion = this.Regions.Find(x => x.ID == 1033);//default to US English if all else fails
                }
                this.SelectedRegion = selectedRegion;
                if (log4net.l.log.IsInfoEnabled) log4net.l.log.InfoFormat("NoahConfigurationWizardViewModel.SelectedLanguageAndRegion: SelectedRegion {0} {1}", selectedRegion.ID, selectedRegion.Name);
            }
            catch (Exception ex)
            {
                // Both selections are reset to 1033 here, even if one of them had already been
                // chosen before the exception.
                log4net.l.log.ErrorFormat("NoahConfigurationWizardViewModel.SelectedLanguageAndRegion: " + ex.Message);
                Language selectedItem = this.Languages.Find(x => x.ID == 1033);//default to US English if all else fails
                this.SelectedLanguage = selectedItem;
                Language selectedRegion = this.Regions.Find(x => x.ID == 1033);//default to US English if all else fails
                this.SelectedRegion = selectedRegion;
            }
        }

        private void OnBrowseNoahServerCommand( object sender )
        {
            try
            {
                // ShowDialog blocks until the locator window closes. The chosen name is then read
                // from the static ServerProperty.ServerName, and assigning it through the setter
                // updates the validity flag. Failures are only logged, at Debug level.
                CommonControlsLibrary.ServerLocatorWindow serverLocatorWindow = new CommonControlsLibrary.ServerLocatorWindow();
                serverLocatorWindow.ShowDialog();

                this.NoahServerName = CommonControlsLibrary.ServerProperty.ServerName;
            }
            catch (Exception ex)
            {
                log4net.l.log.Debug("BusinessSystemControlsLibrary.ViewModel.NoahConfigurationWizardViewModel.OnBrowseNoahServerCommand()" + ex);
            }
        }

        private void OnTestNoahServerCommand( object sender )
        {
            // The message starts as the failure text built around the server name. It is swapped
            // for the OK text only when a network is available and the server is connectable. The
            // && skips the connectivity check when no network is found.
            var success = PRIVEVEX.Noah.CommonUtil.Text.Get("ConfigWizardRes:noahServer") + this.NoahServerName + PRIVEVEX.Noah.CommonUtil.Text.Get("ConfigWizardRes:noahServerTestFailed");
            var caption = PRIVEVEX.Noah.CommonUtil.Text.Get("ConfigWizardRes:verifiering");
            try
            {
                this.IsProcessing = true;
                NoahNetworkVerification.NetworkTest networkTest = new NoahNetworkVerification.NetworkTest();
                networkTest.GetNetworkInfoforClient();
                
                {
                    if (networkTest.isAnyNetworkAvailable() && networkTest.IsNoahServerConnectable(this.NoahServerName))
                    {
                        success = PRIVEVEX.Noah.CommonUtil.Text.Get("ConfigWizardRes:noahServerTestOK");
                    }
                }
                // Cleared before the message box is shown, so the busy flag covers only the test
                // itself.
                this.IsProcessing = false;
                BusinessSystemExternalControlsLibrary.Controls.CustomMessageBox.Show( success, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk );
            }
            catch (Exception)
            {
                this.IsProcessing = false;
                int code;
                string codeText, explanation;
                // Any exception from the test replaces the result message with an error entry
                // looked up by key. The entry is shown as the code and code text, then a blank
                // line, then the explanation.
                PRIVEVEX.Noah.CommonUtil.Text.GetError("noahServerTestFailed", out code, out codeText, out explanation);
                BusinessSystemExternalControlsLibrary.Controls.CustomMessageBox.Show(string.Format("{0}: {1} \r\n\r\n{2}", code, codeText, explanation));
            }
        }

    }
}
