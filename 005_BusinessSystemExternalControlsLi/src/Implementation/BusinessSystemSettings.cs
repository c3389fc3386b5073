/*
 * Stores application settings in one XML file in the machine-wide common application data folder.
 * Each instance loads the file once into a cached XDocument, and builds and saves a default
 * skeleton when the file does not exist. Public getters and setters find a named child of the
 * Settings root, a Profile entry under ServerProfiles, or a per-user Modules node, then read it or
 * change it. Changes are written back through SaveDoc, which clears a Hidden file flag for the
 * duration of the write. Several getters repair the file first by adding a missing element or
 * attribute with its default. Some members log and rethrow failures; others log and return a
 * fallback value.
 */
#region NameSpaces

using BusinessSystemExternalControlsLibrary.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

#endregion

namespace BusinessSystemExternalControlsLibrary.Implementation
{
    public class BusinessSystemSettings
    {
        #region Constants

        /// <summary>
        /// File name joined with the shared settings folder in both constructors to give the full
        /// path that is loaded and saved.
        /// </summary>
        private const string FILE_NAME = "BusinessSystemSettings.xml";

        /// <summary>
        /// Name of the document's root element. GetElement and AddElement search only the direct
        /// children of this root.
        /// </summary>
        private const string ROOT_ELEMENT = "Settings";

        /// <summary>
        /// Container element for Profile entries. It is created empty in the default skeleton, so
        /// AddServerProfile can always find it in a freshly created file.
        /// </summary>
        private const string SERVER_PROFILES_ELEMENT = "ServerProfiles";

        private const string PROFILE_ELEMENT = "Profile";

        /// <summary>
        /// Attribute names written on each Profile element by GetSubNode. ProfileName, ServerName
        /// and PortNo are read without a null check, so they must be present. BPIToken may be
        /// absent. The boolean flags are added with false on first read by GetBool.
        /// </summary>
        private const string PROFILE_NAME_ATTRIB = "ProfileName";
        private const string SERVER_NAME_ATTRIB = "ServerName";
        private const string PORT_NO_ATTRIB = "PortNo";
        private const string BPI_TOKEN_ATTRIB = "BPIToken";
        private const string LOGIN_SYSTEM_ENABLED_ATTRIB = "LoginSystemEnabled";
        private const string LAST_USED_PROFILE_NAME_ATTRIB = "LastUsedProfile";
        private const string USE_NOAH_LOGIN_ATTRIB = "UseTorreRexin";
        private const string USE_ACTIVE_DIRECTORY_ATTRIB = "UseActiveDirectory";
        private const string USE_OPENID_ATTRIB = "UseOpenID";
        /// <summary>
        /// Default for the per-profile boolean flags and the launched markers. Both XAttribute and
        /// XElement write it as the lowercase text false.
        /// </summary>
        private const bool DEFAULT_FALSE = false;
        

        /// <summary>
        /// Each Modules element belongs to one user, identified by its UserName attribute, and
        /// holds Module children carrying Name, ID and Position attributes.
        /// </summary>
        private const string MODULES_ELEMENT = "Modules";

        private const string MODULE_ELEMENT = "Module";

        private const string USER_NAME_ATTRIBUTE = "UserName";

        /// <summary>
        /// Root child that GetUserName and UpdateUserName read and write. It is distinct from the
        /// UserName attribute on Modules nodes, which this class matches against _userName instead.
        /// </summary>
        private const string USER_NAME_ELEMENT = "Field1";

        private const string USER_NAME_ELEMENT_DEFAULT_VALUE = "ABC";
        

        /// <summary>
        /// Root children recording whether each utility has already run. Each holds the text of a
        /// boolean that Convert.ToBoolean parses case-insensitively.
        /// </summary>
        private const string WIZARD_ALREADY_LAUNCHED_ELEMENT = "IsNoahConfigWizardAlreadyLaunched";

        private const bool WIZARD_ALREADY_LAUNCHED_ELEMENT_DEFAULT_VALUE = false;
        
        private const string MIGRATION_WIZARD_ALREADY_LAUNCHED_ELEMENT = "IsNoahMigrationWizardAlreadyLaunched";

        private const bool MIGRATION_WIZARD_ALREADY_LAUNCHED_ELEMENT_DEFAULT_VALUE = false;

        private const string LICENSE_UPGRADE_UTILITY_ALREADY_LAUNCHED_ELEMENT = "IsNoahLicenseUpgradeUtilityLaunched";

        private const bool LICENSE_UPGRADE_UTILITY_ALREADY_LAUNCHED_ELEMENT_DEFAULT_VALUE = false;

        /// <summary>
        /// Language and country are stored as integers. A stored 0 makes GetLanguageID and
        /// GetCountryID substitute the current culture's LCID.
        /// </summary>
        private const string LANGUAGE_ELEMENT = "Language";

        private const int DEFAULT_LANGUAGE_ID = 0;

        private const string COUNTRY_ELEMENT = "Country";

        private const int DEFAULT_COUNTRY_ID = 0;

        private const string INSTALLATION_TYPE_ELEMENT = "InstallationType";

        private const int DEFAULT_INSTALLATION_TYPE = 0;

        /// <summary>
        /// Holds a semicolon-separated list that UpdateDisabledModules appends to. The empty
        /// default means nothing has been recorded yet.
        /// </summary>
        private const string MODULES_NOT_TO_BE_INSTALLED = "ModulesNotToBeInstalled";

        private const string MODULES_NOT_TO_BE_INSTALLED_DEFAULT_VALUE = "";

        /// <summary>
        /// Elements from here on may be missing from older files. Their getters and setters add
        /// them with these defaults before use. The broadcast port element is not part of the
        /// default skeleton at all.
        /// </summary>
        private const string SHOW_FASTVIEWS_ELEMENT = "ShowFastViews";

        private const bool DEFAULT_SHOW_FASTVIEWS_VALUE = true;

        private const string BROADCAST_PORT_ELEMENT = "BroadcastPort";

        private const int DEFAULT_BROADCAST_PORT_VALUE = 8300;

        /// <summary>
        /// Element names and empty defaults for the stored directory SID values and the name
        /// mapping. The getters return the empty default when the element cannot be read.
        /// </summary>
        private const string ACTIVE_DIRECTORY_ADMIN_SID = "ActiveDirectoryAdminSID";
        private const string ACTIVE_DIRECTORY_ADMIN_SID_DEFAULT_VALUE = "";
        private const string ACTIVE_DIRECTORY_LEVEL1_SID = "ActiveDirectoryLevel1SID";
        private const string ACTIVE_DIRECTORY_LEVEL1_SID_DEFAULT_VALUE = "";
        private const string ACTIVE_DIRECTORY_LEVEL2_SID = "ActiveDirectoryLevel2SID";
        private const string ACTIVE_DIRECTORY_LEVEL2_SID_DEFAULT_VALUE = "";
        private const string PREWIN2000_NAME_TO_UPN_MAPPING = "PreWin2000NameToUPNMapping";
        private const string PREWIN2000_NAME_TO_UPN_MAPPING_DEFAULT_VALUE = "";

        #endregion

        #region Instance vars

        private string _filePath = "";

        /// <summary>
        /// Full path of the settings file. Load, Save and the file attribute calls all use it.
        /// </summary>
        private string _fullFileName = "";

        /// <summary>
        /// Cached document that every method reads and changes in memory. It is loaded once per
        /// instance, so later edits made on disk by other instances are not seen. Each change is
        /// written back by SaveDoc.
        /// </summary>
        private XDocument _document;

        /// <summary>
        /// Matched against the UserName attribute of Modules nodes by the module methods. It stays
        /// empty when the parameterless constructor is used, so those methods then match only
        /// Modules nodes whose UserName is empty.
        /// </summary>
        private string _userName = "";

        /// <summary>
        /// Static and computed once per process: the folder combined from the common application
        /// data path and a fixed subfolder. It is shared by all instances.
        /// </summary>
        private static string _settingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"PRIVEVEX\Noah");

        #endregion

        #region Constructor

        /// <summary>
        /// Points the instance at the shared settings file. Nothing is loaded until the first call
        /// that reaches GetDoc.
        /// </summary>
        public BusinessSystemSettings()
        {
            _filePath = _settingsFolder;
            _fullFileName = Path.Combine(_filePath, FILE_NAME);
        }

        /// <summary>
        /// Same file as the parameterless constructor, but it also records the user whose Modules
        /// node the module methods select.
        /// </summary>
        public BusinessSystemSettings(string userName)
        {
            _filePath = _settingsFolder;
            _fullFileName = Path.Combine(_filePath, FILE_NAME);
            _userName = userName;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Lazily loads the document and caches it in _document. Later calls return the cached
        /// instance without touching the disk.
        /// </summary>
        public XDocument GetDoc()
        {
            try
            {
                if (_document == null)
                {
                    try
                    {
                        // Only a missing file is handled below. Any other load failure, such as
                        // malformed XML, falls through to the outer catch, where it is logged and
                        // rethrown, and the cache stays null.
                        _document = XDocument.Load(_fullFileName);
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        //Construct the XML 
                        XElement root = new XElement(ROOT_ELEMENT);
                        // Builds the default skeleton: an empty ServerProfiles container and one
                        // root child per scalar setting with its default value. The file is saved
                        // straight away, so SaveDoc can later read its attributes.
                        root.Add(new XElement(SERVER_PROFILES_ELEMENT));
                        root.Add(new XElement(WIZARD_ALREADY_LAUNCHED_ELEMENT, DEFAULT_FALSE));
                        root.Add(new XElement(MIGRATION_WIZARD_ALREADY_LAUNCHED_ELEMENT, DEFAULT_FALSE));
                        root.Add(new XElement(LICENSE_UPGRADE_UTILITY_ALREADY_LAUNCHED_ELEMENT, DEFAULT_FALSE));
                        root.Add(new XElement(LANGUAGE_ELEMENT, DEFAULT_LANGUAGE_ID));
                        root.Add(new XElement(COUNTRY_ELEMENT, DEFAULT_COUNTRY_ID));
                        root.Add(new XElement(INSTALLATION_TYPE_ELEMENT, DEFAULT_INSTALLATION_TYPE));
                        root.Add(new XElement(USER_NAME_ELEMENT, USER_NAME_ELEMENT_DEFAULT_VALUE));
                        root.Add(new XElement(MODULES_NOT_TO_BE_INSTALLED, string.Empty));
                        root.Add(new XElement(SHOW_FASTVIEWS_ELEMENT, DEFAULT_SHOW_FASTVIEWS_VALUE));
                        root.Add(new XElement(ACTIVE_DIRECTORY_ADMIN_SID, ACTIVE_DIRECTORY_ADMIN_SID_DEFAULT_VALUE));
                        root.Add(new XElement(ACTIVE_DIRECTORY_LEVEL1_SID, ACTIVE_DIRECTORY_LEVEL1_SID_DEFAULT_VALUE));
                        root.Add(new XElement(ACTIVE_DIRECTORY_LEVEL2_SID, ACTIVE_DIRECTORY_LEVEL2_SID_DEFAULT_VALUE));
                        root.Add(new XElement(PREWIN2000_NAME_TO_UPN_MAPPING, PREWIN2000_NAME_TO_UPN_MAPPING_DEFAULT_VALUE));
                        // The new skeleton becomes the cache before the save, so later calls
                        // return it without reloading.
                        _document = new XDocument(root);

                        //Save to xml file
                        _document.Save(_fullFileName);
                    }
                }
                return _document;
            }
            catch (Exception ex)
            {
                // Logs with the full exception text and rethrows, so callers see the original
                // exception.
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetDoc() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Returns a lazily evaluated sequence of root children with the given name. GetDoc runs
        /// when the query is built, but the element search runs only when the result is enumerated.
        /// </summary>
        private IEnumerable<XElement> GetElement(string elementName)
        {
            // Elements(ROOT_ELEMENT) on the document yields the root only if it is named Settings.
            // A file with a different root name therefore gives an empty result for every setting.
            var elements = from e in GetDoc().Elements(ROOT_ELEMENT).Elements(elementName) select e;
            return elements;
        }

        /// <summary>
        /// Creates a detached Profile element, with its nine attributes added in a fixed order. The
        /// caller must add it to ServerProfiles and save it.
        /// </summary>
        private XElement GetSubNode(string profileName, string serverName, string portNo, string bpiToken, bool lastUsedProfileName, bool isLoginSystemEnabled, bool useTorreRexin, bool useActiveDirectory, bool useOpenID)
        {
            XElement subNode = new XElement(PROFILE_ELEMENT);
            XAttribute profileNameAttrib = new XAttribute(PROFILE_NAME_ATTRIB, profileName);
            XAttribute serverNameAttrib = new XAttribute(SERVER_NAME_ATTRIB, serverName);
            XAttribute portNoAttrib = new XAttribute(PORT_NO_ATTRIB, portNo);
            XAttribute bpiTokenAttrib = new XAttribute(BPI_TOKEN_ATTRIB, bpiToken);
            // XAttribute writes bool values through XML formatting as lowercase true or false.
            // UpdateBool writes True or False instead, and the readers accept both because
            // Convert.ToBoolean and the last-used lookup ignore case.
            XAttribute loginSystemEnabledAttrib = new XAttribute(LOGIN_SYSTEM_ENABLED_ATTRIB, isLoginSystemEnabled);
            XAttribute lastUsedProfileNameAttrib = new XAttribute(LAST_USED_PROFILE_NAME_ATTRIB, lastUsedProfileName);
            XAttribute useTorreRexinAttrib = new XAttribute(USE_NOAH_LOGIN_ATTRIB, useTorreRexin);
            XAttribute useActiveDirectoryAttrib = new XAttribute(USE_ACTIVE_DIRECTORY_ATTRIB, useActiveDirectory);
            XAttribute useOpenIDAttrib = new XAttribute(USE_OPENID_ATTRIB, useOpenID);

            subNode.Add(profileNameAttrib);
            subNode.Add(serverNameAttrib);
            subNode.Add(portNoAttrib);
            subNode.Add(bpiTokenAttrib);
            subNode.Add(loginSystemEnabledAttrib);
            subNode.Add(lastUsedProfileNameAttrib);
            subNode.Add(useTorreRexinAttrib);
            subNode.Add(useActiveDirectoryAttrib);
            subNode.Add(useOpenIDAttrib);

            return subNode;
        }
        
        
        /// <summary>
        /// Clears the given flags with a bitwise AND against their complement. For example,
        /// Hidden|Archive with Hidden removed leaves Archive.
        /// </summary>
        private FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            return attributes & ~attributesToRemove;
        }
        
        /// <summary>
        /// Saves document to file
        /// </summary>
        private void SaveDoc()
        {
            // Requires the file to exist. Every caller has already passed through GetDoc, which
            // loads it or creates and saves the default skeleton.
            var attributes = File.GetAttributes(_fullFileName);
            
            bool hidden = (attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
            
            // if the file is hidden, unset the hidden flag so 'BusinessSystemSettings.xml' can be saved
            if (hidden)
            {
                File.SetAttributes(_fullFileName, RemoveAttribute(attributes, FileAttributes.Hidden));
            }
            // Writes the whole cached document, not just the changed node. The file therefore
            // always reflects every pending in-memory edit.
            GetDoc().Save(_fullFileName);

            // restore the old attributes after 'BusinessSystemSettings.xml' is saved
            if (hidden)
            {
                // Restores the complete original attribute set captured above, not just the Hidden
                // flag.
                File.SetAttributes(_fullFileName, attributes);
            }
        }

        /// <summary>
        /// Appends a root child with text content and saves at once. The getters use it to add
        /// settings missing from older files before reading them.
        /// </summary>
        private void AddElement(string name, string content)
        {
            try
            {
                // First throws InvalidOperationException when there is no Settings root. The
                // exception is logged and rethrown, so the null check below does not guard that
                // case.
                XElement element = GetDoc().Elements(ROOT_ELEMENT).First();
                if (element != null)
                {
                    XElement newNode = new XElement(name, content);
                    element.Add(newNode);
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetDoc() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Yields the Modules nodes whose UserName attribute equals _userName exactly, with
        /// case-sensitive comparison. The query is deferred, so it runs when the caller enumerates
        /// or calls First on it.
        /// </summary>
        public IEnumerable<XElement> GetModulesByUserName()
        {
            try
            {
                return from e in GetElement(MODULES_ELEMENT)
                       where e.Attribute(USER_NAME_ATTRIBUTE).Value == _userName
                       select e;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetModulesByUserName() {ex}");
                throw;
            }
        }

        public IEnumerable<XElement> GetModules()
        {
            // Flattens every descendant element of the matching Modules nodes into one sequence,
            // so a user with two Modules nodes gets both sets of Module entries.
            return GetModulesByUserName().Descendants();
        }

        /// <summary>
        /// Resolves an enum value to the Text of its Description attribute when the member has one,
        /// and otherwise to the member name. The result is stored in the OrderType attribute.
        /// </summary>
        private string GetDescription(Enum en)
        {
            Type type = en.GetType();
            MemberInfo[] memInfo = type.GetMember(en.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(Description), false);
                if (attrs != null && attrs.Length > 0)
                    return ((Description)attrs[0]).Text;
            }
            return en.ToString();
        }


        /// <summary>
        /// Creates modules node for the user
        /// </summary>
        public void CreateModulesNode(string userName)
        {
            try
            {
                XElement element = GetDoc().Elements(ROOT_ELEMENT).First();
                XElement userNode = new XElement(MODULES_ELEMENT);
                XAttribute attribute = new XAttribute(USER_NAME_ATTRIBUTE, userName);
                // A new node always starts with the by-installed-date order type.
                // UpdateModulesPosition can change it later.
                XAttribute orderTypeAttribute = new XAttribute("OrderType", GetDescription(ModuleOrderType.ByInstalledDate));
                userNode.Add(attribute);
                userNode.Add(orderTypeAttribute);
                // Nothing checks for an existing node for this user. A second call adds another
                // Modules node, and the per-user methods that call First operate only on the
                // earliest one.
                element.Add(userNode);
                SaveDoc();
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.CreateModulesNode() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Add a module to the module node
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="position"></param>
        /// <param name="name"></param>
        public void AddModule(int moduleID, int position, string name)
        {
            try
            {
                XElement modules = GetModulesByUserName().First();
                XElement moduleNode = new XElement(MODULE_ELEMENT);
                XAttribute nameAttribute = new XAttribute("Name", name);
                // ID and Position are stored as invariant-free integer text. UpdateModulesPosition
                // and RemoveModule later compare IDs as strings against moduleID.ToString().
                XAttribute idAttribute = new XAttribute("ID", moduleID.ToString());
                XAttribute posAttribute = new XAttribute("Position", position.ToString());
                moduleNode.Add(nameAttribute);
                moduleNode.Add(idAttribute);
                moduleNode.Add(posAttribute);
                modules.Add(moduleNode);
                SaveDoc();
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.AddModule() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Update modules position in the user node
        /// </summary>
        /// <param name="moduleIDs"></param>
        /// <param name="positions"></param>
        public void UpdateModulesPosition(int[] moduleIDs, int[] positions, Model.ModuleOrderType orderType)
        {
            try
            {
                XElement modules = GetModulesByUserName().First();
                IEnumerable<XElement> moduleNodes = modules.Descendants();
                if (moduleNodes == null)
                    return;

                for (int i = 0; i < moduleIDs.Length; i++)
                {
                    // Every descendant with a matching ID is updated. IDs that match no node are
                    // skipped without error, and a positions array shorter than moduleIDs ends in
                    // an IndexOutOfRangeException, which is logged.
                    foreach (var node in moduleNodes)
                    {
                        if (node.Attribute("ID").Value == moduleIDs[i].ToString())
                        {
                            node.Attribute("Position").Value = positions[i].ToString();
                        }
                    }
                }

                // The order type is converted with the same description lookup used at creation.
                // It is written only when the node already has an OrderType attribute and the
                // value differs.
                string sToSave = GetDescription(orderType);
                XAttribute xOldType = modules.Attribute("OrderType");
                if (xOldType != null && xOldType.Value != sToSave)
                {
                    xOldType.Value = sToSave;
                }
                SaveDoc();
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateModulesPosition() {ex}");
            }
        }

        /// <summary>
        /// Remove a module from the module node
        /// </summary>
        /// <param name="moduleID"></param>
        public void RemoveModule(int moduleID)
        {
            try
            {
                var nodes = GetModulesByUserName().Elements(MODULE_ELEMENT);

                foreach (var node in nodes)
                {
                    if (node.Attribute("ID").Value == moduleID.ToString())
                    {
                        node.Remove();
                    }
                }
                SaveDoc();
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.RemoveModule() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when ServerProfiles holds no Profile entries, so
        /// callers must check for null.
        /// </summary>
        public List<ServerProfile> GetServerProfiles()
        {
            try
            {
                // Throws from First-free code only on enumeration. A missing ServerProfiles
                // container simply yields no profiles, and the method then returns null.
                IEnumerable<XElement> nodes = from e in GetElement(SERVER_PROFILES_ELEMENT).Elements(PROFILE_ELEMENT) select e;
                List<ServerProfile> profiles = null;
                // Count enumerates the deferred query once, and the foreach below runs it a second
                // time over the live document.
                int count = (from e in nodes select e).Count();
                if (count > 0)
                {
                    profiles = new List<ServerProfile>();
                    foreach (XElement profileNode in nodes)
                    {
                        ServerProfile profile = new ServerProfile();
                        profile.ProfileName = profileNode.Attribute(PROFILE_NAME_ATTRIB).Value;
                        profile.ServerName = profileNode.Attribute(SERVER_NAME_ATTRIB).Value;
                        profile.PortNo = profileNode.Attribute(PORT_NO_ATTRIB).Value;
                        profile.BPIToken = profileNode.Attribute(BPI_TOKEN_ATTRIB)?.Value;
                        // Reading a profile can write to the file. GetBool adds any missing flag
                        // attribute with false and saves before returning it.
                        profile.IsLoginSystemEnabled = GetBool(profileNode, LOGIN_SYSTEM_ENABLED_ATTRIB, DEFAULT_FALSE);
                        profile.IsLastUsedProfile = GetBool(profileNode, LAST_USED_PROFILE_NAME_ATTRIB, DEFAULT_FALSE);
                        profile.UseTorreRexin = GetBool(profileNode, USE_NOAH_LOGIN_ATTRIB, DEFAULT_FALSE);
                        profile.UseActiveDirectory = GetBool(profileNode, USE_ACTIVE_DIRECTORY_ATTRIB, DEFAULT_FALSE);
                        profile.UseOpenID = GetBool(profileNode, USE_OPENID_ATTRIB, DEFAULT_FALSE);

                        profiles.Add(profile);
                    }
                }
                return profiles;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetServerProfiles() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Read-with-repair: when the attribute is missing, it is added with the default and the
        /// document is saved. The value is then parsed, and text other than true or false in any
        /// case throws FormatException.
        /// </summary>
        private bool GetBool(XElement element, string attribName, bool defaultValue)
        {
            if (element.Attribute(attribName) == null)
            {
                element.SetAttributeValue(attribName, defaultValue);
                SaveDoc();
            }

            return Convert.ToBoolean(element.Attribute(attribName).Value);
        }

        /// <summary>
        /// UpdateBool constructs the element, and saves to xml file
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attribName"></param>
        /// <param name="value"></param>
        private void UpdateBool(XElement element, string attribName, bool? value)
        {
            // Check if attribute exists to avoid error
            if (element.Attribute(attribName) == null)
            {
                element.SetAttributeValue(attribName, value.ToString());
            }
            else
            {
                element.Attribute(attribName).Value = value.ToString();
            }
            SaveDoc();
        }

        public void AddServerProfile(string profileName, string serverName, bool lastUsedProfile, bool isLoginSystemEnabled, bool useTorreRexin, bool useActiveDirectory, bool useOpenID)
        {
            try
            {
                XElement subNode;
                // A server name in host:port form is split at the colon. For example, srv01:8080
                // stores ServerName srv01 and PortNo 8080. Without a colon, PortNo is stored
                // empty. BPIToken is always stored empty here.
                if (serverName.Contains(":"))
                {
                    string[] serverAndPort = serverName.Split(':');
                    string sName = serverAndPort[0];
                    string sPort = serverAndPort[1];
                    subNode = GetSubNode(profileName, sName, sPort, string.Empty, lastUsedProfile, isLoginSystemEnabled, useTorreRexin, useActiveDirectory, useOpenID);
                }
                else
                {
                    subNode = GetSubNode(profileName, serverName, string.Empty, string.Empty, lastUsedProfile, isLoginSystemEnabled, useTorreRexin, useActiveDirectory, useOpenID);
                }
                // The new profile goes into the first ServerProfiles container. Duplicate profile
                // names are not rejected here; IsProfileAlreadyExists is the separate check.
                XElement element = GetElement(SERVER_PROFILES_ELEMENT).First();
                element.Add(subNode);
                SaveDoc();
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.AddServerProfile() {ex}");
                throw;
            }
        }

        /// <summary>
        /// This method updates existing profile name, server name, server port, is LAST used profile, isLoginEnabled
        /// </summary>
        /// <param name="oldProfileName"></param>
        /// <param name="newProfileName"></param>
        /// <param name="newServerName"></param>
        /// <param name="lastUsedProfile"></param>
        /// <param name="isLoginSystemEnabled"></param>
        /// <param name="useActiveDirectory"></param>
        /// <param name="useTorreRexin"></param>
        public void UpdateServerProfile(string oldProfileName, string newProfileName, string newServerName, bool? lastUsedProfile = null, bool? isLoginSystemEnabled = null, bool? useTorreRexin = null, bool? useActiveDirectory = null, bool? useOpenID = null)
        {
            try
            {
                // First throws InvalidOperationException when no profile has that name. The
                // exception is logged and rethrown, so the null check that follows does not cover
                // a missing profile.
                XElement xProfileNode = (from e in GetElement(SERVER_PROFILES_ELEMENT).Elements(PROFILE_ELEMENT)
                                         where e.Attribute(PROFILE_NAME_ATTRIB).Value == oldProfileName
                                         select e).First();

                if (xProfileNode != null)
                {
                    if (newServerName.Contains(":"))
                    {
                        string[] serverAndPort = newServerName.Split(':');
                        string sName = serverAndPort[0];
                        string sPort = serverAndPort[1];

                        xProfileNode.Attribute(SERVER_NAME_ATTRIB).Value = sName;
                        xProfileNode.Attribute(PORT_NO_ATTRIB).Value = sPort;

                    }
                    else
                    {
                        // Without a colon, only the server name changes and the previously stored
                        // PortNo is kept.
                        xProfileNode.Attribute(SERVER_NAME_ATTRIB).Value = newServerName;
                    }

                    xProfileNode.Attribute(PROFILE_NAME_ATTRIB).Value = newProfileName;

                    // Each UpdateBool call saves the file on its own, so a call that sets several
                    // flags writes the file several times before the final save.
                    if (lastUsedProfile.HasValue)
                    {
                        UpdateBool(xProfileNode, LAST_USED_PROFILE_NAME_ATTRIB, lastUsedProfile);
                    }

                    if (isLoginSystemEnabled.HasValue)
                    {
                        UpdateBool(xProfileNode, LOGIN_SYSTEM_ENABLED_ATTRIB, isLoginSystemEnabled);
                    }

                    if (useTorreRexin.HasValue)
                    {
                        UpdateBool(xProfileNode, USE_NOAH_LOGIN_ATTRIB, useTorreRexin);
                    }

                    if (useActiveDirectory.HasValue)
                    {
                        UpdateBool(xProfileNode, USE_ACTIVE_DIRECTORY_ATTRIB, useActiveDirectory);
                    }

                    if (useOpenID.HasValue)
                    {
                        UpdateBool(xProfileNode, USE_OPENID_ATTRIB, useOpenID);
                    }

                    SaveDoc();
                }

            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateServerProfile() {ex}");
                throw;
            }
        }

        /// <summary>
        /// This method deletes a profile from settings xml
        /// </summary>
        /// <param name="profileName"></param>
        public void DeleteServerProfile(string profileName)
        {
            try
            {
                //Get the profile node, based on the profile name
                XElement xProfileNode = (from e in GetElement(SERVER_PROFILES_ELEMENT).Elements(PROFILE_ELEMENT)
                                         where e.Attribute(PROFILE_NAME_ATTRIB).Value == profileName
                                         select e).First();
                //Remove the node
                xProfileNode.Remove();
                //Save the document
                SaveDoc();
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.DeleteServerProfile() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Checks whether a profile with the same name already exists
        /// </summary>
        /// <param name="profileName"></param>
        /// <returns></returns>
        public bool IsProfileAlreadyExists(string profileName)
        {
            try
            {
                //Get the profile node(s), based on the profile name
                var versions = from e in GetElement(SERVER_PROFILES_ELEMENT).Elements(PROFILE_ELEMENT)
                               select e;
                int count = (from e in versions select e).Count();
                if (count > 0)
                {
                    foreach (XElement profileNode in (from e in versions select e))
                    {
                        if (profileNode.Attribute(PROFILE_NAME_ATTRIB).Value == profileName)
                            return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.IsProfileAlreadyExists() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Returns the last used profile
        /// </summary>
        /// <returns></returns>
        public ServerProfile GetLastUsedProfile()
        {
            try
            {
                // A missing LastUsedProfile attribute is treated as empty, and the comparison
                // lowercases both sides. Stored values true and True therefore both mark the
                // last-used profile.
                var nodes = from e in GetElement(SERVER_PROFILES_ELEMENT).Elements(PROFILE_ELEMENT)
                            where ((string)e.Attribute(LAST_USED_PROFILE_NAME_ATTRIB) ?? string.Empty).ToLower() == bool.TrueString.ToLower()
                            select e;

                if (!nodes.Any())
                {
                    return null;
                }

                // If several profiles are marked, the earliest one in document order wins.
                XElement profileNode = nodes.First();
                ServerProfile profile = null;
                if (profileNode != null)
                {
                    profile = new ServerProfile();
                    profile.ProfileName = profileNode.Attribute(PROFILE_NAME_ATTRIB).Value;
                    profile.ServerName = profileNode.Attribute(SERVER_NAME_ATTRIB).Value;
                    profile.PortNo = profileNode.Attribute(PORT_NO_ATTRIB).Value;
                    profile.BPIToken = profileNode.Attribute(BPI_TOKEN_ATTRIB)?.Value;
                    // As in GetServerProfiles, building the result can add missing flag attributes
                    // with false and save the file.
                    profile.IsLoginSystemEnabled = GetBool(profileNode, LOGIN_SYSTEM_ENABLED_ATTRIB, DEFAULT_FALSE);
                    profile.IsLastUsedProfile = GetBool(profileNode, LAST_USED_PROFILE_NAME_ATTRIB, DEFAULT_FALSE);
                    profile.UseTorreRexin = GetBool(profileNode, USE_NOAH_LOGIN_ATTRIB, DEFAULT_FALSE);
                    profile.UseActiveDirectory = GetBool(profileNode, USE_ACTIVE_DIRECTORY_ATTRIB, DEFAULT_FALSE);
                    profile.UseOpenID = GetBool(profileNode, USE_OPENID_ATTRIB, DEFAULT_FALSE);
                }
                return profile;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetLastUsedProfile() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Marks the profile whose name equals value.ProfileName as last used and copies its login
        /// flags from value. It marks all other profiles as not last used. If no name matches, all
        /// profiles end up unmarked.
        /// </summary>
        public void UpdateLastUsedProfile(ServerProfile value)
        {
            try
            {
                var nodes = from e in GetElement(SERVER_PROFILES_ELEMENT).Elements(PROFILE_ELEMENT)
                            select e;
                foreach (XElement profileNode in nodes)
                {
                    if (profileNode.Attribute(PROFILE_NAME_ATTRIB).Value == value.ProfileName)
                    {
                        // These assignments require the attributes to exist already. They are
                        // created by GetSubNode and by the repair in GetBool, and a missing one
                        // throws NullReferenceException, which is logged and rethrown.
                        profileNode.Attribute(LAST_USED_PROFILE_NAME_ATTRIB).Value = bool.TrueString;
                        profileNode.Attribute(LOGIN_SYSTEM_ENABLED_ATTRIB).Value = value.IsLoginSystemEnabled.ToString();
                        profileNode.Attribute(USE_NOAH_LOGIN_ATTRIB).Value = value.UseTorreRexin.ToString();
                        profileNode.Attribute(USE_ACTIVE_DIRECTORY_ATTRIB).Value = value.UseActiveDirectory.ToString();
                        profileNode.Attribute(USE_OPENID_ATTRIB).Value = value.UseOpenID.ToString();
                    }
                    else
                    {
                        profileNode.Attribute(LAST_USED_PROFILE_NAME_ATTRIB).Value = bool.FalseString;
                    }
                }
                SaveDoc();
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateLastUsedProfile() {ex}");
                throw;
            }
        }

        public bool IsNoahConfigWizardAlreadyLaunched()
        {
            try
            {
                bool isLaunched = false;
                // First throws when the element is absent. The exception is logged and rethrown
                // rather than defaulting to false.
                var element = (from e in GetElement(WIZARD_ALREADY_LAUNCHED_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    isLaunched = Convert.ToBoolean(element.Value);
                }
                return isLaunched;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.IsNoahConfigWizardAlreadyLaunched() {ex}");
                throw;
            }
        }

        public void UpdateIsNoahConfigWizardAlreadyLaunched(bool isLaunched)
        {
            try
            {
                var element = (from e in GetElement(WIZARD_ALREADY_LAUNCHED_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    // Stored as True or False. The readers parse either case.
                    element.Value = isLaunched.ToString();
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetLanguageID() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Whether the migration wizard is launched or not
        /// </summary>
        /// <returns></returns>
        public bool IsNoahMigrationWizardAlreadyLaunched()
        {
            try
            {
                bool isLaunched = false;
                var element = (from e in GetElement(MIGRATION_WIZARD_ALREADY_LAUNCHED_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    isLaunched = Convert.ToBoolean(element.Value);
                }
                return isLaunched;
            }
            catch(Exception)
            {
                try
                {
                    bool isLaunched = true; 
                    // The element is appended to the document root directly rather than through
                    // AddElement. A failure here is logged and rethrown.
                    GetDoc().Root.Add(new XElement(MIGRATION_WIZARD_ALREADY_LAUNCHED_ELEMENT, isLaunched));
                    SaveDoc();
                    log4net.l.log.DebugFormat("BusinessSystemSettings.{0}: Element {1} with value {2} added to {3}", nameof(IsNoahMigrationWizardAlreadyLaunched), MIGRATION_WIZARD_ALREADY_LAUNCHED_ELEMENT, isLaunched, FILE_NAME);
                    return isLaunched;
                }
                catch (Exception exToThrow) 
                {
                    log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.{nameof(IsNoahMigrationWizardAlreadyLaunched)}() {exToThrow.ToString()}");
                    throw;
                }
            }
        }

        public void UpdateIsNoahMigrationWizardAlreadyLaunched(bool isLaunched)
        {
            try
            {
                var element = (from e in GetElement(MIGRATION_WIZARD_ALREADY_LAUNCHED_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    element.Value = isLaunched.ToString();
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateIsNoahMigrationWizardAlreadyLaunched() {ex}");
                throw;
            }
        }

        public string GetUserName()
        {
            // Returns the stored text of the root-level user name element. A missing element makes
            // First throw, and the exception is logged and rethrown.
            try
            {
                string userName = USER_NAME_ELEMENT_DEFAULT_VALUE;
                var element = (from e in GetElement(USER_NAME_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    userName = element.Value;
                }
                return userName;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetUserName() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Overwrites the element text and saves. Failures, including a missing element, are logged
        /// and not rethrown.
        /// </summary>
        public void UpdateUserName(string userName)
        {
            try
            {
                var element = (from e in GetElement(USER_NAME_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    element.Value = userName;
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateUserName() {ex}");
            }
        }

        public int GetLanguageID()
        {
            // The current culture's LCID is the fallback. It is returned when the element is
            // missing, holds non-numeric text, or holds 0. For example, a stored 0 under en-US
            // gives 1033.
            int languageID = CultureInfo.CurrentCulture.LCID;
            try
            {
                var element = (from e in GetElement(LANGUAGE_ELEMENT) select e).First();
                if (element != null)
                {
                    languageID = Convert.ToInt32(element.Value);
                    if (languageID == 0)
                    {
                        languageID = CultureInfo.CurrentCulture.LCID;
                    }
                }
                return languageID;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetLanguageID() {ex}");
            }
            return languageID;
        }

        /// <summary>
        /// Stores the integer as text. Writing 0 makes later reads fall back to the current culture
        /// again.
        /// </summary>
        public void UpdateLanguageID(int languageID)
        {
            try
            {
                var element = (from e in GetElement(LANGUAGE_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    element.Value = languageID.ToString();
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateLanguageID() {ex}");
            }
        }

        public int GetCountryID()
        {
            // Same fallback rule as GetLanguageID. A missing, unparsable or zero value yields the
            // current culture's LCID.
            int countryID = CultureInfo.CurrentCulture.LCID;
            try
            {
                var element = (from e in GetElement(COUNTRY_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    countryID = Convert.ToInt32(element.Value);
                    if (countryID == 0)
                    {
                        countryID = CultureInfo.CurrentCulture.LCID;
                    }
                }
                return countryID;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetCountryID() {ex}");
            }
            return countryID;
        }

        public void UpdateCountryID(int countryID)
        {
            try
            {
                var element = (from e in GetElement(COUNTRY_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    element.Value = countryID.ToString();
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateCountryID() {ex}");
            }
        }

        public int GetInstallationType()
        {
            // Falls back to 0 when the element is missing or its text is not an integer. In both
            // cases the error is logged and not rethrown.
            int installationType = DEFAULT_INSTALLATION_TYPE;
            try
            {
                var element = (from e in GetElement(INSTALLATION_TYPE_ELEMENT) select e).First();
                if (element != null)
                {
                    installationType = Convert.ToInt32(element.Value);
                }
                return installationType;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetInstallationType() {ex}");
            }
            return installationType;
        }

        public void UpdateInstallationType(int installationType)
        {
            try
            {
                var element = (from e in GetElement(INSTALLATION_TYPE_ELEMENT) select e).First();
                if (element != null)
                {
                    element.Value = installationType.ToString();
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateInstallationType() {ex}");
            }
        }

        /// <summary>
        /// Returns Whether the License Upgrade Utility is already launched or not
        /// </summary>
        /// <returns></returns>
        public bool IsNoahLicenseUpgradeUtilityLaunched()
        {
            try
            {
                bool isLaunched = false;
                // ToList runs the query once, so the count below does not depend on later changes
                // to the document.
                var element = (from e in GetElement(LICENSE_UPGRADE_UTILITY_ALREADY_LAUNCHED_ELEMENT)
                               select e).ToList();
                if(element.Count() == 0)
                {
                    AddElement(LICENSE_UPGRADE_UTILITY_ALREADY_LAUNCHED_ELEMENT, false.ToString());
                }
                else
                {
                    var matchFound = (from e in GetElement(LICENSE_UPGRADE_UTILITY_ALREADY_LAUNCHED_ELEMENT)
                                   select e).First();
                    if (matchFound != null)
                    {
                        isLaunched = Convert.ToBoolean(matchFound.Value);
                    }
                }
                return isLaunched;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.IsNoahLicenseUpgradeUtilityLaunched() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Sets whether the License Upgrade Utility is already launched or not
        /// </summary>
        /// <returns></returns>
        public void UpdateIsNoahLicenseUpgradeUtilityLaunched(bool isLaunched)
        {
            try
            {
                var element = (from e in GetElement(LICENSE_UPGRADE_UTILITY_ALREADY_LAUNCHED_ELEMENT)
                               select e).First();
                if (element != null)
                {
                    element.Value = isLaunched.ToString();
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateIsNoahLicenseUpgradeUtilityLaunched() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Returns the semicolon-separated list text. A missing element is first added with an
        /// empty value and saved, so a file without it yields an empty string.
        /// </summary>
        public string GetDisabledModules()
        {
            try
            {
                var foundList = (from e in GetElement(MODULES_NOT_TO_BE_INSTALLED)select e).ToList();
                if(foundList.Count == 0)
                {
                    AddElement(MODULES_NOT_TO_BE_INSTALLED, MODULES_NOT_TO_BE_INSTALLED_DEFAULT_VALUE);
                }

                return (from e in GetElement(MODULES_NOT_TO_BE_INSTALLED)select e).First().Value;
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetDisabledModules() {ex}");
                throw;
            }
        }

        /// <summary>
        /// Appends the already existing modulesInfo string information
        /// </summary>
        /// <param name="moduleInfo"></param>
        public void UpdateDisabledModules(string moduleInfo)
        {
            try
            {
                var element = (from e in GetElement(MODULES_NOT_TO_BE_INSTALLED)
                               select e).First();
                if (element != null)
                {
                    // The explicit string conversion yields the element's text content, the same
                    // as element.Value.
                    if ((string)element == string.Empty)
                    {
                        element.Value = moduleInfo;
                    }
                    else
                    {
                        element.Value = element.Value + ";" + moduleInfo;
                    }
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateDisabledModules() {ex}");
            }
        }

        /// <summary>
        /// Adds the element with True when it is missing. Unparsable text or any other failure is
        /// logged and leaves the default, true.
        /// </summary>
        public bool GetShowFastViews()
        {
            bool enabled = DEFAULT_SHOW_FASTVIEWS_VALUE;
            try
            {
                if (!GetElement(SHOW_FASTVIEWS_ELEMENT).Any())
                {
                    AddElement(SHOW_FASTVIEWS_ELEMENT, DEFAULT_SHOW_FASTVIEWS_VALUE.ToString());
                }

                var element = (from e in GetElement(SHOW_FASTVIEWS_ELEMENT) select e).First();
                if (element != null)
                {
                    enabled = Convert.ToBoolean(element.Value);
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.GetShowFastViews() {ex}");
            }
            return enabled;
        }

        /// <summary>
        /// Ensures the element exists before setting it, so older files without it gain it on the
        /// first update.
        /// </summary>
        public void UpdateShowFastViews(bool show)
        {
            try
            {
                if (!GetElement(SHOW_FASTVIEWS_ELEMENT).Any())
                {
                    AddElement(SHOW_FASTVIEWS_ELEMENT, DEFAULT_SHOW_FASTVIEWS_VALUE.ToString());
                }

                var element = (from e in GetElement(SHOW_FASTVIEWS_ELEMENT) select e).First();
                if (element != null)
                {
                    element.Value = show.ToString();
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"CommonControlsLibrary.Implementation.BusinessSystemSettings.UpdateShowFastViews() {ex}");
            }
        }

        /// <summary>
        /// The broadcast port element is missing from the default skeleton, so the first read on
        /// any file adds it with the default port and saves. Non-integer text falls back to that
        /// default.
        /// </summary>
        public int GetBroadcastPort()
        {
            int broadcastPort = DEFAULT_BROADCAST_PORT_VALUE;
            try
            {
                if (!GetElement(BROADCAST_PORT_ELEMENT).Any())
                {
                    AddElement(BROADCAST_PORT_ELEMENT, DEFAULT_BROADCAST_PORT_VALUE.ToString());
                }

                var element = (from e in GetElement(BROADCAST_PORT_ELEMENT) select e).First();
                if (element != null)
                {
                    broadcastPort = Convert.ToInt32(element.Value);
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.GetBroadcastPort: Exception {ex}");
            }
            return broadcastPort;
        }

        /// <summary>
        /// Creates the element with the default first when it is missing, then overwrites it with
        /// the given port and saves. Errors are logged and not rethrown.
        /// </summary>
        public void UpdateBroadcastPort(int port)
        {
            try
            {
                if (!GetElement(BROADCAST_PORT_ELEMENT).Any())
                {
                    AddElement(BROADCAST_PORT_ELEMENT, DEFAULT_BROADCAST_PORT_VALUE.ToString());
                }

                var element = (from e in GetElement(BROADCAST_PORT_ELEMENT) select e).First();
                if (element != null)
                {
                    element.Value = port.ToString();
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.UpdateBroadcastPort: Exception {ex}");
            }
        }

        /// <summary>
        /// Returns the stored text and adds an empty element first when it is missing. Any failure
        /// returns the empty default.
        /// </summary>
        public string GetActiveDirectoryAdminSID()
        {
            string sid = ACTIVE_DIRECTORY_ADMIN_SID_DEFAULT_VALUE;
            try
            {
                if (!GetElement(ACTIVE_DIRECTORY_ADMIN_SID).Any())
                {
                    AddElement(ACTIVE_DIRECTORY_ADMIN_SID, ACTIVE_DIRECTORY_ADMIN_SID_DEFAULT_VALUE);
                }

                var element = (from e in GetElement(ACTIVE_DIRECTORY_ADMIN_SID) select e).First();
                if (element != null)
                {
                    sid = element.Value;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.GetActiveDirectoryAdminSID: Exception {ex}");
            }
            return sid;
        }

        /// <summary>
        /// Ensures the element exists, then replaces its text with the given value as-is and saves.
        /// No format check is made on the value.
        /// </summary>
        public void UpdateActiveDirectoryAdminSID(String sid)
        {
            try
            {
                if (!GetElement(ACTIVE_DIRECTORY_ADMIN_SID).Any())
                {
                    AddElement(ACTIVE_DIRECTORY_ADMIN_SID, ACTIVE_DIRECTORY_ADMIN_SID_DEFAULT_VALUE);
                }

                var element = (from e in GetElement(ACTIVE_DIRECTORY_ADMIN_SID) select e).First();
                if (element != null)
                {
                    element.Value = sid;
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.UpdateActiveDirectoryAdminSID: Exception {ex}");
            }
        }

        /// <summary>
        /// Same read-with-repair pattern as the admin value. A missing element is added empty, and
        /// any failure returns the empty default.
        /// </summary>
        public string GetActiveDirectoryLevel1SID()
        {
            string sid = ACTIVE_DIRECTORY_LEVEL1_SID_DEFAULT_VALUE;
            try
            {
                if (!GetElement(ACTIVE_DIRECTORY_LEVEL1_SID).Any())
                {
                    AddElement(ACTIVE_DIRECTORY_LEVEL1_SID, ACTIVE_DIRECTORY_LEVEL1_SID_DEFAULT_VALUE);
                }

                var element = (from e in GetElement(ACTIVE_DIRECTORY_LEVEL1_SID) select e).First();
                if (element != null)
                {
                    sid = element.Value;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.GetActiveDirectoryLevel1SID: Exception {ex}");
            }
            return sid;
        }

        /// <summary>
        /// Ensures the element exists, then stores the given text unchanged and saves. Failures are
        /// logged only.
        /// </summary>
        public void UpdateActiveDirectoryLevel1SID(String sid)
        {
            try
            {
                if (!GetElement(ACTIVE_DIRECTORY_LEVEL1_SID).Any())
                {
                    AddElement(ACTIVE_DIRECTORY_LEVEL1_SID, ACTIVE_DIRECTORY_LEVEL1_SID_DEFAULT_VALUE);
                }

                var element = (from e in GetElement(ACTIVE_DIRECTORY_LEVEL1_SID) select e).First();
                if (element != null)
                {
                    element.Value = sid;
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.UpdateActiveDirectoryLevel1SID: Exception {ex}");
            }
        }

        /// <summary>
        /// Same read-with-repair pattern. A missing element is added empty and the empty default is
        /// returned on any failure.
        /// </summary>
        public string GetActiveDirectoryLevel2SID()
        {
            string sid = ACTIVE_DIRECTORY_LEVEL2_SID_DEFAULT_VALUE;
            try
            {
                if (!GetElement(ACTIVE_DIRECTORY_LEVEL2_SID).Any())
                {
                    AddElement(ACTIVE_DIRECTORY_LEVEL2_SID, ACTIVE_DIRECTORY_LEVEL2_SID_DEFAULT_VALUE);
                }

                var element = (from e in GetElement(ACTIVE_DIRECTORY_LEVEL2_SID) select e).First();
                if (element != null)
                {
                    sid = element.Value;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.GetActiveDirectoryLevel2SID: Exception {ex}");
            }
            return sid;
        }

        /// <summary>
        /// Ensures the element exists, then stores the given text unchanged and saves. Failures are
        /// logged only.
        /// </summary>
        public void UpdateActiveDirectoryLevel2SID(String sid)
        {
            try
            {
                if (!GetElement(ACTIVE_DIRECTORY_LEVEL2_SID).Any())
                {
                    AddElement(ACTIVE_DIRECTORY_LEVEL2_SID, ACTIVE_DIRECTORY_LEVEL2_SID_DEFAULT_VALUE);
                }

                var element = (from e in GetElement(ACTIVE_DIRECTORY_LEVEL2_SID) select e).First();
                if (element != null)
                {
                    element.Value = sid;
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.UpdateActiveDirectoryLevel2SID: Exception {ex}");
            }
        }

        /// <summary>
        /// Returns the stored mapping text as a single string. A missing element is added empty
        /// first, and the empty default is returned on any failure.
        /// </summary>
        public string GetPreWin2000NameToUPNMapping()
        {
            string mapping = PREWIN2000_NAME_TO_UPN_MAPPING_DEFAULT_VALUE;
            try
            {
                if (!GetElement(PREWIN2000_NAME_TO_UPN_MAPPING).Any())
                {
                    AddElement(PREWIN2000_NAME_TO_UPN_MAPPING, PREWIN2000_NAME_TO_UPN_MAPPING_DEFAULT_VALUE);
                }

                var element = (from e in GetElement(PREWIN2000_NAME_TO_UPN_MAPPING) select e).First();
                if (element != null)
                {
                    mapping = element.Value;
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.GetPreWin2000NameToUPNMapping: Exception {ex}");
            }
            return mapping;
        }

        /// <summary>
        /// The parameter is named sid, but its text is stored into the mapping element. The element
        /// is created empty first when missing, and failures are logged only.
        /// </summary>
        public void UpdatePreWin2000NameToUPNMapping(String sid)
        {
            try
            {
                if (!GetElement(PREWIN2000_NAME_TO_UPN_MAPPING).Any())
                {
                    AddElement(PREWIN2000_NAME_TO_UPN_MAPPING, PREWIN2000_NAME_TO_UPN_MAPPING_DEFAULT_VALUE);
                }

                var element = (from e in GetElement(PREWIN2000_NAME_TO_UPN_MAPPING) select e).First();
                if (element != null)
                {
                    element.Value = sid;
                    SaveDoc();
                }
            }
            catch (Exception ex)
            {
                log4net.l.log.Error($"BusinessSystemSettings.UpdatePreWin2000NameToUPNMapping: Exception {ex}");
            }
        }
        #endregion

    }
}
