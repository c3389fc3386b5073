using BusinessSystemExternalControlsLibrary.Implementation;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ClientIF;

namespace BusinessSystemControlsLibrary.ViewModel
{
    public class AboutNoahWindowViewModel : BusinessSystemExternalControlsLibrary.ViewModelBase
    {
        string _noahVersion;
        string _copyright;
        string _name;
        string _company;
        string _serialNo;
        string _licenseType;
        string _daysLeft;
        /// <summary>
        /// Only this field is stored for the two logos; TorreRexoVisibility is always computed as
        /// its inverse.
        /// </summary>
        Visibility _noahESLogoVisibility;
        ICommand _okCommand;

        /// <summary>
        /// Maps the numeric license type to a display name. The keys are 0–7 and 10–18, so codes 8,
        /// 9 and anything above 18 have no entry.
        /// </summary>
        private readonly Dictionary<long, string> _licenseTypeDict =
    new Dictionary<long, string>()
    {
        { 0, "Demo"},
        { 1, "NOAHSystem"},
        { 2, "NOAHEngine"},
        { 3, "Research"},
        { 4, "Sales"},
        { 5, "Developer"},
        { 6, "NOAHSystemENT"},
        { 7, "NOAHEngineENT"},
        { 10, "Demo"},
        { 11, "NOAHSystem"},
        { 12, "NOAHEngine"},
        { 13, "Research"},
        { 14, "Sales"},
        { 15, "Developer"},
        { 16, "NOAHSystemENT"},
        { 17, "NOAHEngineENT"},
        { 18, "NoahSystemLocalLock"}
    };

        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    // The command is created on the first read of the property and reused
                    // afterwards, so every binding gets the same instance.
                    _okCommand = new BusinessSystemExternalControlsLibrary.DelegateCommand<Object>(OnOkCommand);
                }
                return _okCommand;
            }
        }

        public string NoahVersion
        {
            get
            {
                return _noahVersion;
            }
            set
            {
                if (_noahVersion != value)
                {
                    _noahVersion = value;
                    OnPropertyChanged("NoahVersion");
                }
            }
        }

        public string Copyright
        {
            get
            {
                return _copyright;
            }
            set
            {
                if (_copyright != value)
                {
                    _copyright = value;
                    OnPropertyChanged("Copyright");
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Company
        {
            get
            {
                return _company;
            }
            set
            {
                if (_company != value)
                {
                    _company = value;
                    OnPropertyChanged("Company");
                }
            }
        }

        public string SerialNo
        {
            get { return _serialNo; }
            set
            {
                if (_serialNo != value)
                {
                    _serialNo = value;
                    OnPropertyChanged("SerialNo");
                }
            }
        }

        public string LicenseType
        {
            get { return _licenseType; }
            set
            {
                if (_licenseType != value)
                {
                    _licenseType = value;
                    OnPropertyChanged("LicenseType");
                }
            }
        }

        public string DaysLeft
        {
            get { return _daysLeft; }
            set
            {
                if (_daysLeft != value)
                {
                    _daysLeft = value;
                    OnPropertyChanged("DaysLeft");
                }
            }
        }

        /// <summary>
        /// If local server/local application mode is On/True - we need to show the "NOAHUniversalLogo.xaml"
        /// else show the "NoahESLogo.xaml"
        /// </summary>
        public System.Windows.Visibility TorreRexoVisibility
        {
            // Any value of the other logo's visibility other than Visible, including Hidden, shows
            // this logo.
            get
            {
                if(NoahESLogoVisibility == Visibility.Visible)
                {  return Visibility.Collapsed; }
                return Visibility.Visible;
            }
        }

        public Visibility NoahESLogoVisibility
        {
            get
            {
                return _noahESLogoVisibility;
            }
            set
            {
                if (_noahESLogoVisibility != value)
                {
                    _noahESLogoVisibility = value;
                    // Both names are raised because TorreRexoVisibility has no backing field and
                    // depends on this value.
                    OnPropertyChanged("TorreRexoVisibility");
                    OnPropertyChanged("NoahESLogoVisibility");
                }
            }
        }

        /// <summary>
        /// The licenseInfo argument must not be null, because every line below reads from it.
        /// </summary>
        public AboutNoahWindowViewModel(LicenseInfo licenseInfo)
        {
            Copyright = GetCopyright();
            NoahVersion = GetNoahVersion();
            // The caption and both name parts are joined with single spaces. A null first or last
            // name is formatted as an empty string, which leaves a stray space.
            Name = string.Format("{0}: {1} {2}",
                    DefaultConfigurationData.GetResourceByName("MiscRes:tbName"),
                    licenseInfo.EndUserFirstName, licenseInfo.EndUserLastName);
            Company = string.Format("{0}: {1}",
                    DefaultConfigurationData.GetResourceByName("MiscRes:tbCompany"),
                    licenseInfo.EndUserCompany);
            SerialNo = string.Format("{0}: {1}",
                    DefaultConfigurationData.GetResourceByName("MiscRes:tbSerialNo"),
                    licenseInfo.N3SerialNumber);
            // If the type code has no dictionary entry, GetLicenseType returns null, and the line
            // ends right after the colon and space.
            LicenseType = string.Format("{0}: {1}",
                    DefaultConfigurationData.GetResourceByName("MiscRes:tbLicenseType"),
                    GetLicenseType(licenseInfo.N3LicenseType));

            // A value of zero is treated as "no expiry to show", so DaysLeft stays null and the
            // bound text is empty.
            if (licenseInfo.N3DaysLeft != 0)
            {
                DaysLeft = string.Format("{0}: {1}",
                DefaultConfigurationData.GetResourceByName("MiscRes:tbDaysLeft"),
                licenseInfo.N3DaysLeft);
            }

            // RemoteServer shows the ES logo. Every other server type collapses it, which makes
            // TorreRexoVisibility Visible.
            if (BusinessAPI.GetNoahProperties().ServerType == NoahServerType.RemoteServer)
            {
                NoahESLogoVisibility = Visibility.Visible;
            }
            else
            {
                NoahESLogoVisibility = Visibility.Collapsed;
            }
        }

        private string GetNoahVersion()
        {
            NoahProperties noahProperties = BusinessAPI.GetNoahProperties();
            var noahVersion = DefaultConfigurationData.GetResourceByName(
                "MiscRes:tbNoahVersion");
            string versionPart = noahProperties.ClientVersion.FileMajorPart.ToString() + "."
                       + noahProperties.ClientVersion.FileMinorPart.ToString() + "."
                       + noahProperties.ClientVersion.FileBuildPart.ToString();
            string releaseType = noahProperties.ClientVersion.FilePrivatePart.ToString();
            // If the resource has no {1} placeholder, the release type is silently left out. If it
            // has a placeholder beyond {1}, string.Format throws FormatException.
            return string.Format(noahVersion, versionPart, releaseType);
        }

        private string GetCopyright()
        {
            var copyright = DefaultConfigurationData.GetResourceByName(
                "MiscRes:tbCopyright");
            string noahStartYear = "2010";
            // If the resource text does not contain the start year, Replace leaves it unchanged.
            // Every occurrence of that year in the text is replaced.
            return copyright.Replace(
                noahStartYear, string.Format("{0} - {1}",
                    noahStartYear, DateTime.Now.Year));
        }

        /// <summary>
        /// The short code is widened to long to match the dictionary key type.
        /// </summary>
        private string GetLicenseType(short licenseType)
        {
            string licenseTypeName;
            // TryGetValue sets the out value to null when the key is missing, so this method never
            // throws for an unknown code.
            _licenseTypeDict.TryGetValue(licenseType, out licenseTypeName);
            return licenseTypeName;
        }

        /// <summary>
        /// The parameter must be the dialog Window; anything else makes the as-cast yield null, and
        /// the assignment then throws NullReferenceException. Setting DialogResult closes a window
        /// that was opened with ShowDialog.
        /// </summary>
        private void OnOkCommand(object obj)
        {
            (obj as System.Windows.Window).DialogResult = false;
        }
    }
}
