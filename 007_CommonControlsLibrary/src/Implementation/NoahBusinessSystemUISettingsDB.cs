using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using log4net;
using System.Globalization;
using BusinessSystemExternalControlsLibrary.Implementation;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// This class will be used to save some of the commonly used setting in DB if the user is online. 
    /// This class will cache the setting where the user is offline and will save once the user is online
    /// </summary>
    public class NoahBusinessSystemUISettingsDB : ConfigurationBase
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NoahBusinessSystemUISettingsDB));
        const string DATA_TYPE = "NBSUIS";
        private XDocument _xDocument;

        #region Public Properties

        public bool IsCommentBoxExpanded { get; set; }
        public bool IsContactInfoBoxExpanded { get; set; }
        public bool IsDevicesBoxExpanded { get; set; }
        public bool IsShowAllPatientsChecked { get; set; }
        public bool IsCheckedDetailView { get; set; }
        public bool IsCheckedListView { get; set; }
        public Rect RestoreBounds { get; set; }
        public WindowState WinState { get; set; }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="businessServer">Connection to the server, via the BusinessAPI</param>
        /// <param name="userID">The user whose configuration data we are going to save or load</param>
        /// <param name="localeID">the locale id of the configuration data</param>
        public NoahBusinessSystemUISettingsDB(Privevex.Noah.BusinessAPI.BusinessAPI businessServer, int userID, int localeID)
            : base(businessServer, DATA_TYPE, userID, localeID)
        {
            try
            {
                // Failures are only logged, so the object can exist with default properties and no
                // document loaded.
                Init();
            }
            catch (Exception ex)
            {
                log.Error("CommonControlsLibrary.Implementation.NoahBusinessSystemUISettingsDB.ctor() " + ex);
            }
        }

        private void Init()
        {
            byte[] byteConfigData = GetConfigData(DefaultConfigurationData.NoahGUISettingsDefault);
            // Without config data the document stays null and the properties keep their defaults.
            if (byteConfigData == null) return;

            _xDocument = ObjectConverter.GetXDocument(byteConfigData);

            InitProperties();
        }

        private void InitProperties()
        {
            // An element that is absent yields "", which bool.Parse rejects, so these three
            // elements must already be in the stored XML.
            IsCommentBoxExpanded = bool.Parse(GetElementValue("IsCommentBoxExpanded"));
            IsContactInfoBoxExpanded = bool.Parse(GetElementValue("IsContactInfoBoxExpanded"));
            IsDevicesBoxExpanded = bool.Parse(GetElementValue("IsDevicesBoxExpanded"));
            // Settings added later are created with a default when absent; AddElement also saves
            // the document right away.
            if(string.IsNullOrWhiteSpace(GetElementValue("IsShowAllPatientsChecked")))
            {
                AddElement("IsShowAllPatientsChecked","true");
            }
            IsShowAllPatientsChecked = bool.Parse(GetElementValue("IsShowAllPatientsChecked"));
            WinState = (WindowState)Enum.Parse(typeof(WindowState), GetElementValue("WinState"), true);
            string wablabal = GetElementValue("RestoreBounds");
            // RestoreBounds is optional and stays empty when not stored.
            if (!string.IsNullOrEmpty(wablabal))
            {
                RestoreBounds = Rect.Parse(wablabal);
            }
            if (string.IsNullOrWhiteSpace(GetElementValue("IsCheckedDetailView")))
            {
                AddElement("IsCheckedDetailView", "False");
            }
            IsCheckedDetailView = bool.Parse(GetElementValue("IsCheckedDetailView"));
            if (string.IsNullOrWhiteSpace(GetElementValue("IsCheckedListView")))
            {
                AddElement("IsCheckedListView", "False");
            }
            IsCheckedListView = bool.Parse(GetElementValue("IsCheckedListView"));
        }


        /// <summary>
        /// Get the element value for an element in Xml document
        /// </summary>
        /// <param name="elementName">name of an element</param>
        /// <returns>the value in the element</returns>
        private string GetElementValue(string elementName)
        {
            try
            {
                XElement xElementItem =
                    (from elements in _xDocument.Descendants(elementName) select elements).FirstOrDefault();
                // A missing element reads as an empty string, not null.
                return xElementItem != null ? xElementItem.Value : "";
            }
            catch (Exception ex)
            {
                log.Error("CommonControlsLibrary.Implementation.NoahBusinessSystemUISettingsDB.GetElementValue() " + ex);
                throw;
            }
        }

        /// <summary>
        /// Set a value for the element in Xml document
        /// </summary>
        /// <param name="elementName">name of the element</param>
        /// <param name="value">value to be set in the element</param>
        private void SetElementValue(string elementName, string value)
        {
            try
            {
                XElement xElementItem =
                    (from elements in _xDocument.Descendants(elementName) select elements).FirstOrDefault();
                if (xElementItem != null)
                {
                    xElementItem.Value = value;
                }
            }
            catch (Exception ex)
            {
                log.Error("CommonControlsLibrary.Implementation.NoahBusinessSystemUISettingsDB.SetElementValue() " + ex);
                throw;
            }
        }

        #region Public Methods
        /// <summary>
        /// New elements go under the first "ViewSettings" element, which must exist.
        /// </summary>
        public void AddElement(string name, string value)
        {
            if ((from e in _xDocument.Descendants(name) select e).FirstOrDefault() == null)
            {
                System.Xml.Linq.XElement xElementItem = new System.Xml.Linq.XElement(name, value);
                (from e in _xDocument.Descendants("ViewSettings") select e).FirstOrDefault().Add(xElementItem);
                SaveConfigData(_xDocument.ToString());
            }else
            {
                SetElementValue(name, value);
            }
        }

        /// <summary>
        /// Save the current user interface settings
        /// </summary>
        public void Save()
        {
            try
            {
                SetElementValue("IsCommentBoxExpanded", IsCommentBoxExpanded.ToString());
                SetElementValue("IsContactInfoBoxExpanded", IsContactInfoBoxExpanded.ToString());
                SetElementValue("IsDevicesBoxExpanded", IsDevicesBoxExpanded.ToString());
                SetElementValue("IsShowAllPatientsChecked", IsShowAllPatientsChecked.ToString());
                SetElementValue("IsCheckedDetailView", IsCheckedDetailView.ToString());
                SetElementValue("IsCheckedListView", IsCheckedListView.ToString());
                SetElementValue("WinState", WinState.ToString());
                // Culture 1033 is en-US, so the bounds are written with '.' decimals in the form
                // that Rect.Parse reads back.
                SetElementValue("RestoreBounds", RestoreBounds.ToString(CultureInfo.GetCultureInfo(1033).NumberFormat));

                SaveConfigData(_xDocument.ToString());
            }
            catch (Exception ex)
            {
                log.Error("CommonControlsLibrary.Implementation.NoahBusinessSystemUISettingsDB.Save() " + ex);
            }
        }

        /// <summary>
        /// Get the comment box current size
        /// </summary>
        /// <returns>"Star" enum if the size is expanded, "Pixel" if the combmment box is collapsed</returns>
        public GridLength GetCommentBoxControlHeight()
        {
            try
            {
                // Collapsed boxes keep a fixed height of 35 pixels; expanded ones take the
                // remaining star space.
                return IsCommentBoxExpanded ? new GridLength(1, GridUnitType.Star) : new GridLength(35, GridUnitType.Pixel);
            }
            catch (Exception ex)
            {
                log.Error("CommonControlsLibrary.Implementation.NoahBusinessSystemUISettingsDB.GetCommentBoxControlHeight() " + ex);
            }
            return new GridLength(1, GridUnitType.Star);
        }


        /// <summary>
        /// Get the Contact Info current size
        /// </summary>
        /// <returns>"Star" enum if the size is expanded, "Pixel" if the Contact Info is collapsed</returns>
        public GridLength GetContactInfoControlHeight()
        {
            try
            {
                return IsContactInfoBoxExpanded ? new GridLength(1, GridUnitType.Star) : new GridLength(35, GridUnitType.Pixel);
            }
            catch (Exception ex)
            {
                log.Error("CommonControlsLibrary.Implementation.NoahBusinessSystemUISettingsDB.GetContactInfoControlHeight() " + ex);
            }
            return new GridLength(1, GridUnitType.Star);
        }


        /// <summary>
        /// Get the comment box current size
        /// </summary>
        /// <returns>"Star" enum if the size is expanded, "Pixel" if the Device comment box is collapsed</returns>
        public GridLength GetDevicesControlHeight()
        {
            try
            {
                return IsDevicesBoxExpanded ? new GridLength(1, GridUnitType.Star) : new GridLength(35, GridUnitType.Pixel);
            }
            catch (Exception ex)
            {
                log.Error("CommonControlsLibrary.Implementation.NoahBusinessSystemUISettingsDB.GetDevicesControlHeight() " + ex);
            }
            return new GridLength(1, GridUnitType.Star);
        }

        #endregion


    }
}
