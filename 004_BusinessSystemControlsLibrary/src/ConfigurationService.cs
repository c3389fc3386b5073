/*
 * Adapts the business API's mobile provisioning to the configuration UI. The constructor creates a
 * Provision, copies its MobileCnf into the properties through RefreshData, and caches the
 * permission id sets and the app list. If the stored location is undefined, the data center is
 * chosen by racing two geolocation lookups on background threads against a 10-second timeout, with
 * the current culture as the fallback. A static lock and event link those threads to the waiting
 * caller. ProvisionRemoteHostIfNeeded submits the edited properties as a new MobileCnf, pushes
 * per-app permissions, reloads the properties and reports through OnConfigurationComplete on the
 * UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.ExternalComponents.Interfaces;
using Privevex.Noah.ExternalComponents.Model;
using PRIVEVEX.Noah.CommonUtil;
using log4net;
using Action = System.Action;
using AccessLevel = Privevex.Noah.ExternalComponents.Model.AccessLevel;
using DataProcessingAgreementModel = Privevex.Noah.ExternalComponents.Model.DataProcessingAgreementModel;
using GeoLocation = Privevex.Noah.BusinessAPI.GeoLocation;
using Manufacturer = Privevex.Noah.Common.Manufacturer;
using MobileApp = Privevex.Noah.BusinessAPI.MobileApp;
using MobileAppType = Privevex.Noah.Common.MobileAppType;
using NoahMobileApp = Privevex.Noah.ExternalComponents.Model.NoahMobileApp;

namespace BusinessSystemControlsLibrary
{
	using Common = Privevex.Noah.Common;

	public class ConfigurationService : INoahMobileConfigurationService
	{
		#region Private Fields

		/// <summary>
		/// Shared by every instance. ExecuteWithTimeout creates it before starting the lookup
		/// threads and sets it back to null under LockObj once the wait ends, so a lookup that
		/// finishes late finds null and signals nothing.
		/// </summary>
		private static AutoResetEvent GeoTaskEndEvent;

		/// <summary>
		/// Null until a geolocation lookup or the culture fallback assigns it. The lookup threads
		/// only query while it is still null, so the first result wins.
		/// </summary>
		private Continent? continent;

		/// <summary>
		/// Ids of every permission the API reports; returned for GrantAll.
		/// </summary>
		private readonly int[] appPermissionIDs;

		private readonly AppPermission[] appPermissions;

		private readonly ObservableCollection<NoahMobileApp> apps;

		private readonly BusinessAPI businessApi;

		/// <summary>
		/// Ids of only those permissions whose Default flag is set; returned for the Default access
		/// level.
		/// </summary>
		private readonly int[] defaultAppPermissionsIDs;
		/// <summary>
		/// Compared for exact equality with an InvalidOperationException's message in
		/// ProvisionRemoteHostIfNeeded to choose the dedicated .NET 4.5 notice.
		/// </summary>
		private const string exMessage = "The .Net framework Version 4.5 is Not installed on this system";

		private readonly Manufacturers manufactures;

		/// <summary>
		/// RefreshData reads the configuration from here, and ProvisionRemoteHostIfNeeded replaces
		/// its MobileCnf and submits it.
		/// </summary>
		private Provision provision;

		private string alias = "";

		private bool isProvisioned = true;

		private bool isNoahMobileLanEnabled = true;

		private bool isNoahMobileCloudEnabled = true;

		/// <summary>
		/// Holds the agreement fetched by GetAgreement so that AcceptAgreement can fill in the
		/// user's details on that same object.
		/// </summary>
		private DataProcessingAgreement theAgreement;
		#endregion

		#region Constructor

		/// <summary>
		/// Order matters here. RefreshData runs first and may block for up to 10 seconds on a
		/// geolocation lookup. The permission sets are then derived before GetApps, which needs
		/// appPermissions. The wait cursor covers the whole time.
		/// </summary>
		public ConfigurationService(BusinessAPI businessApi)
		{
			// With a null API the constructor logs and returns at once, so provision, the
			// permission arrays and apps all stay null.
			if (businessApi == null)
			{
				log4net.l.log.ErrorFormat("ConfigurationService.ConfigurationService: BusinessSer is null");
				return;
			}

			Mouse.OverrideCursor = Cursors.Wait;
			this.businessApi = businessApi;

			provision = businessApi.ProvisionCreate();
			RefreshData();

			// RefreshData has just assigned Alias from the stored host name, so the flag starts
			// out cleared.
			this.AliasChangedByUser = false;

			this.manufactures = this.businessApi.Manufactures;
			this.appPermissions = this.businessApi.GetAppPermissions();
			// Filtered before conversion, so defaultAppPermissionsIDs holds only the default
			// subset of the ids in appPermissionIDs.
			var defaultAppPermissions = this.GetDefaultAppPermissions(this.appPermissions);
			this.appPermissionIDs = this.businessApi.ConvertAppPermissionsToPermissionIDs(this.appPermissions);
			this.defaultAppPermissionsIDs = this.businessApi.ConvertAppPermissionsToPermissionIDs(defaultAppPermissions);

			this.apps = this.GetApps();
			this.businessApi = businessApi;
			Mouse.OverrideCursor = null;
		}
		/// <summary>
		/// Overwrites every configuration property, including IsProvisioned and any user edits,
		/// with the values currently in provision.MobileCnf. ToAccessLevel throws on an unknown
		/// stored level, and an Undefined geolocation starts the blocking IP lookup.
		/// </summary>
		private void RefreshData()
		{
			IsProvisioned = provision.MobileCnf.IsProvisioned;
			IsNoahMobileCloudEnabled = provision.MobileCnf.InternetEnabled;
			IsNoahMobileLanEnabled = provision.MobileCnf.LANEnabled;
			Alias = provision.MobileCnf.HostName;
			DefaultAccessLevel = ToAccessLevel(provision.MobileCnf.DefaultAccessLevel);
			DataCenter = ToNoahMobileCloudDataCenter(provision.MobileCnf.GeoLocation);
			ProxyHost = provision.MobileCnf.ProxyHost;
			// Convert.ToUInt16 limits the port to 0 through 65535; a stored value outside that
			// range makes the conversion throw.
			ProxyPort = Convert.ToUInt16(provision.MobileCnf.ProxyPort);
			UseProxy = provision.MobileCnf.UseProxy;
			SupportEmail = provision.MobileCnf.EMail;
			NoahMobileLocalHostAddr = provision.MobileCnf.NoahMobileLocalHostAddr;
			LocalWEVAPIAuthorizationAddr = provision.MobileCnf.LocalWEBAPIAuthorizationAddr;
			LocalWEVAPIResourceAddr = provision.MobileCnf.LocalWEBAPIResourceAddr;
            ServiceAppsEnabled = provision.MobileCnf.ServiceAppsEnabled;
		}

		#endregion

		#region INoahMobileConfigurationService Members
        public bool IsProvisioned
        {   get { return isProvisioned; }
            set { isProvisioned = value; }
        }

		public string DataTypeName(int dataTypeCode, string defaultName)
		{
			// SingleOrDefault gives null when no category has the code and throws if two share it.
			// The name is read after a cast to the common ActionCategory type.
			var actionCategory = businessApi.ActionCategories.SingleOrDefault(x => ((Common.ActionCategory)x).Code == dataTypeCode);
			return actionCategory == null ? null : ((Common.ActionCategory)actionCategory).Name;
		}

		public string ManufacturerName(int manufacturerCode, string defaultName)
		{
			// Same lookup over manufacturers: null when the code is absent, and an exception when
			// it is duplicated.
			var manufacturer = businessApi.Manufactures.SingleOrDefault(x => x.Code == manufacturerCode);
			return manufacturer == null ? null : manufacturer.Name;
		}

		public bool IsNoahMobileCloudEnabled
		{
			get
			{
				return this.isNoahMobileCloudEnabled;
			}

			set
			{
				this.isNoahMobileCloudEnabled = value;
			}
		}

		public bool IsNoahMobileLanEnabled
		{
			get { return this.isNoahMobileLanEnabled; }
			set { this.isNoahMobileLanEnabled = value; }
		}

		public string Alias
		{
			get { return this.alias; }
			set { this.alias = value; }
		}

		public bool AliasChangedByUser { get; set; }

		public NoahMobileCloudDataCenter DataCenter { get; set; }

		public string ProxyHost { get; set; }

		public string SupportEmail { get; set; }

		public bool SupportEmailChangedByUser { get; set; }

		public string NoahMobileLocalHostAddr { get; set; }

		public string LocalWEVAPIAuthorizationAddr { get; set; }

		public string LocalWEVAPIResourceAddr { get; set; }

	    public bool ServiceAppsEnabled { get; set; }

	    public AccessLevel DefaultAccessLevel { get; set; }

		public ObservableCollection<NoahMobileApp> Apps
		{
			get
			{
				return this.apps;
			}
		}

		public int ProxyPort { get; set; }

		public bool UseProxy { get; set; }

		public void SetServiceAppToken(string serviceAppToken)
		{
			businessApi.PutStaticCallContext(serviceAppToken);
		}

        public void SaveApp(NoahMobileApp app)
		{
		}

        /// <summary>
        /// Classifies an app by counting its permission ids only. No ids gives Block, as many ids
        /// as there are known permissions gives GrantAll, and any other count gives Default. With 5
        /// known permissions, 0 ids gives Block, 5 gives GrantAll and 3 gives Default.
        /// </summary>
        private AccessLevel GetAppAccessLevel(int[] ids, AppPermission[] permissions)
		{
			if (ids.Length == 0)
            {
                return AccessLevel.Block;
            }

            return ids.Length != permissions.Length ? AccessLevel.Default : AccessLevel.GrantAll;
		}

        private NoahMobileApp ConvertToMobileApp(MobileApp map, AppPermission[] permissions)
		{
			// One API call per app reads the permission ids currently granted to this module.
			int[] ids = businessApi.GetMobileAppPermissions(((Common.MobileApp)map).ModuleID);
		    var accessPermissions = GetAppAccessLevel(ids, permissions);
		    // Permissions is left empty; the app's rights are carried only by AccessLevel.
		    return new NoahMobileApp
		    {
		        AccessLevel = accessPermissions,
		        Id = ((Common.MobileApp)map).ModuleID,
		        Manufacturer = GetManufacturerName(((Common.MobileApp)map).ModuleID),
		        Permissions = new NoahMobilePermission[] {},
		        Name = ((Common.MobileApp)map).Name,
		        IsServiceApp = ((Common.MobileApp)map).MobileAppType == MobileAppType.NoahMobileServiceApp
		    };
		}

		private AppPermission[] GetDefaultAppPermissions(IEnumerable<AppPermission> permissions)
		{
			// A null input passes through as null; otherwise only the permissions flagged Default
			// are kept.
			return permissions == null ? null : permissions.Where(t => t.Default).ToArray();
		}

        /// <summary>
        /// Service apps are filtered out, so every returned app has IsServiceApp false. The
        /// ObservableCollection constructor enumerates the query at once, so ConvertToMobileApp and
        /// its permission call run once per app here. Returns an empty collection when either the
        /// app list or appPermissions is null.
        /// </summary>
        public ObservableCollection<NoahMobileApp> GetApps()
		{
			MobileApps mobileApps = businessApi.MobileApps;

			if (mobileApps == null || this.appPermissions == null)
			{
                return new ObservableCollection<NoahMobileApp>();
			}

			return new ObservableCollection<NoahMobileApp>(mobileApps.Where(t => ((Common.MobileApp)t).MobileAppType != MobileAppType.NoahMobileServiceApp).Select(t => this.ConvertToMobileApp((MobileApp)t, this.appPermissions)));
		}

		/// <summary>
		/// Maps the stored API level to the UI level; GetDefaultAppAccessLevel is its inverse. Any
		/// other value is logged and raises ArgumentException.
		/// </summary>
		private AccessLevel ToAccessLevel(AppAccessLevel appAccessLevel)
		{
			switch (appAccessLevel)
			{
				case AppAccessLevel.Block:
					return AccessLevel.Block;
				case AppAccessLevel.Default:
					return AccessLevel.Default;
				case AppAccessLevel.All:
					return AccessLevel.GrantAll;
				default:
					var s = string.Format("Illegal appAccessLevel {0}", appAccessLevel);
					log4net.l.log.ErrorFormat("ConfigurationService.ToAccessLevel: {0}", s);
					throw new ArgumentException(s);
			}
		}
        
		/// <summary>
        /// Helper method that will run the two given actions and wait for the timeout in milliseconds time for them to finish
        /// </summary>
        /// <param name="timeOut">the number of miliseconds to wait for the action to finish</param>
        /// <param name="a1">an action to perform</param>
        /// <param name="a2">the another action to overrun a1</param>
        void ExecuteWithTimeout(int timeOut, Action a1, Action a2)
        {
            try
            {
                // A fresh event per call replaces the static one. The lookup threads Set whichever
                // event is current when they take the lock.
                GeoTaskEndEvent = new AutoResetEvent(false);
                var waitHandles = new WaitHandle[] { ConfigurationService.GeoTaskEndEvent };

                var thread1 = new Thread(a1.Invoke);
                var thread2 = new Thread(a2.Invoke);
                // Background threads do not keep the process alive and are not awaited past the
                // timeout, so a slow lookup keeps running after this method returns.
                thread1.IsBackground = true;
                thread2.IsBackground = true;

                thread1.Start();
                thread2.Start();

                // WaitAny returns 0 as soon as either lookup signals, or 0x102
                // (WaitHandle.WaitTimeout) when timeOut milliseconds pass first.
                var res = WaitHandle.WaitAny(waitHandles, timeOut);

                // Taken under the lock so that no lookup thread can be between setting continent
                // and signalling while the event is cleared.
                lock (LockObj)
                {
                    // Cleared on both success and timeout, so later Set calls from the threads
                    // that are still running are skipped.
                    GeoTaskEndEvent = null;

                    if (res == 0x102)
                    {
                        var geoLocation = new PRIVEVEX.Noah.CommonUtil.GeoLocation();
                        // On timeout the continent comes from the current culture and replaces
                        // whatever value is already stored.
                        this.continent = geoLocation.GetContinentFromCurrentCulture();

                        if (log4net.l.log.IsDebugEnabled)
                        {
                            log4net.l.log.DebugFormat("ConfigurationService.ExecuteWithTimeout: Timeout after {0}, continent {1}", timeOut, this.continent);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("ConfigurationService.ExecuteWithTimeout: Exception caught: {0}", e);
                // Any failure while creating the threads or waiting leaves continent as
                // Unavalible, which GetCloudDataCenterFromIP maps to NAS.
                this.continent = Continent.Unavalible;
            }
        }

        /// <summary>
        /// One of the two racing lookups. It queries only while continent is still null, and
        /// signals the waiting caller if there is one. An exception here is logged and no signal is
        /// sent, so the caller waits out the full timeout.
        /// </summary>
        void GetGeolocationIpinfo()
        {
            try
            {
                var geoLocation = new PRIVEVEX.Noah.CommonUtil.GeoLocation();
                lock (LockObj)
                {
                    if (!this.continent.HasValue)
                    {
                        this.continent = geoLocation.GetContinent();
                        if (log4net.l.log.IsDebugEnabled)
                        {
                            log4net.l.log.DebugFormat("ConfigurationService.GetGeolocationIpinfo: continent {0}", this.continent);
                        }
                    }
                    if (ConfigurationService.GeoTaskEndEvent != null)
                    {
                        ConfigurationService.GeoTaskEndEvent.Set();
                    }
                }
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("ConfigurationService.GetGeolocationIpinfo: Exception caught: {0}", e);
            }
        }

        /// <summary>
        /// Same steps as GetGeolocationIpinfo, except that an exception is logged and then rethrown
        /// instead of swallowed.
        /// </summary>
        void GetGeolocationFreegeoip()
        {
            try
            {
                var geoLocation = new PRIVEVEX.Noah.CommonUtil.GeoLocation();
                lock (LockObj)
                {
                    if (!this.continent.HasValue)
                    {
                        this.continent = geoLocation.GetContinent();
                        if (log4net.l.log.IsDebugEnabled)
                        {
                            log4net.l.log.DebugFormat("ConfigurationService.GetGeolocationFreegeoip: continent {0}", this.continent);
                        }
                    }
                    if (ConfigurationService.GeoTaskEndEvent != null)
                    {
                        ConfigurationService.GeoTaskEndEvent.Set();
                    }
                }
            }
            catch (Exception e)
            {
                log4net.l.log.ErrorFormat("ConfigurationService.GetGeolocationFreegeoip: {0}", e);
                throw;
            }
        }
        /// <summary>
        /// return the most suitable noah mobile cloud data center from the current continent
        /// </summary>
        /// <returns>the NoahMobileCloudDataCenter that is closest to current location</returns>
        NoahMobileCloudDataCenter GetCloudDataCenterFromIP()
        {
            // Blocks the caller for up to 10000 ms (10 seconds) while both lookups run.
            ExecuteWithTimeout(10000, GetGeolocationFreegeoip, GetGeolocationIpinfo);
        
            // Only Europe maps to the EU center; Unavalible, null and every other continent fall back to
            // NAS.
            if (this.continent == Continent.Europe)
                return NoahMobileCloudDataCenter.EU;

            return NoahMobileCloudDataCenter.NAS;
        }
        /// <summary>
        /// convert geo location to noah mobile cloud data center
        /// </summary>
        /// <param name="gl">the geo location</param>
        /// <returns>the noah mobile cloud data center</returns>
        [SuppressMessage("ReSharper", "RedundantBoolCompare")]
        [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
        NoahMobileCloudDataCenter ToNoahMobileCloudDataCenter(GeoLocation gl)
        {
            // Undefined triggers the blocking IP lookup. Several locations collapse into one
            // center, so converting back with ToGeoLocation yields only EU or NA. For example, a
            // stored AS becomes EU, while a stored SA becomes NAS and then NA.
            switch (gl)
            {
                case GeoLocation.Undefined:
                    return this.GetCloudDataCenterFromIP();
                case GeoLocation.EU:
                case GeoLocation.AF:
                case GeoLocation.AN:
                case GeoLocation.AS:
                case GeoLocation.OC:
                    return NoahMobileCloudDataCenter.EU;
                case GeoLocation.NA:
                case GeoLocation.SA:
                    return NoahMobileCloudDataCenter.NAS;
                default:
                    return NoahMobileCloudDataCenter.NAS;
            }
        }

        /// <summary>
        /// Implementation of the getter for the Application AccessLevel
        /// that the default from noah mobile cloud configuration page will be mapped to
        /// from the subset AppAccessLevel in NoahMobile.BusinessSystem
        /// </summary>
        /// <returns>the Privevex.Noah.BusinessAPI.AppAccessLevel of noah mobile cloud configuration</returns>
        public AppAccessLevel GetDefaultAppAccessLevel()
        {
            // Inverse of ToAccessLevel, used when building the MobileCnf to submit.
            switch (this.DefaultAccessLevel)
            {
                case AccessLevel.Block:
                    return AppAccessLevel.Block;

                case AccessLevel.Default:
                    return AppAccessLevel.Default;

                case AccessLevel.GrantAll:
                    return AppAccessLevel.All;

                default:
                    var s = string.Format("Illegal DefaultAccessLevel {0}", this.DefaultAccessLevel);
                    log4net.l.log.ErrorFormat("ConfigurationService.GetDefaultAppAccessLevel: {0}", s);
                    throw new ArgumentException(s);
            }
        }

        /// <summary>
        /// Converting the internal parameter access level appAccessLevel 
        /// </summary>
        /// <param name="accessLevel">the noah mobile cloud configuration accessLevel</param>
        /// <returns>an array of ints giving the permissions of the parameter AccessLevel</returns>
        public int[] GetAppPermissions(AccessLevel accessLevel)
        {
            // Block yields a new empty array. Default and GrantAll return the cached arrays
            // themselves, so every caller shares those instances.
            switch (accessLevel)
            {
                case AccessLevel.Block:
                    return new int[0];

                case AccessLevel.Default:
                    return this.defaultAppPermissionsIDs;

                case AccessLevel.GrantAll:
                    return this.appPermissionIDs;

                default:
                    var s = string.Format("Illegal DefaultAccessLevel {0}", this.DefaultAccessLevel);
                    log4net.l.log.ErrorFormat("ConfigurationService.GetAppPermissions: {0}", s);
                    throw new ArgumentException(s);
            }
        }

		/// <summary>
		/// The manufacturer code is the module id shifted right by 16. For example, moduleID
		/// 0x00050012 gives 5. An unknown code is logged and an empty name is returned.
		/// </summary>
		string GetManufacturerName(int moduleID)
		{
			var manufacturerId = moduleID >> 16;
			var manufacturer = this.manufactures.FirstOrDefault(x => x.Code == manufacturerId);
			if (manufacturer != null)
			{
				return manufacturer.Name;
			}

			log4net.l.log.ErrorFormat("ConfigurationService.GetManufacturerName: ManufacturerID {0} not found", manufacturerId);
			return "";
		}

		public bool IsHostNameAvailable(string hostName)
		{
			return businessApi.IsHostNameAvailable(hostName);
		}

		public void AddNameToRemoteHost(string hostName)
		{
			businessApi.AddNameToRemoteHost(hostName);
		}

		public void DeleteNameForRemoteHost(string hostName)
		{
			businessApi.DeleteNameForRemoteHost(hostName);
		}

		public IEnumerable<string> GetNamesForRemoteHost()
		{
			return businessApi.GetNamesForRemoteHost();
		}

		public IEnumerable<string> ClaimRemoteHostNames(string ownershipKey)
		{
			return businessApi.ClaimRemoteHostNames(ownershipKey);
		}

		public void ChangeEmail(string email)
		{
			businessApi.ChangeEmail(email);
        }
		/// <summary>
        /// Convert the client side NoahMobileCloudDataCenter to Server side NoahMobile.Business.BusinessAPI.GeoLocation
        /// </summary>
        /// <param name="cdc">the client side NoahMobileCloudDataCenter</param>
        /// <returns>the server side NoahMobile.Business.BusinessAPI.GeoLocation</returns>
        private static GeoLocation ToGeoLocation(NoahMobileCloudDataCenter cdc)
        {
            // Only EU maps to EU; NAS and any other center become NA.
            return cdc != NoahMobileCloudDataCenter.EU ? GeoLocation.NA : GeoLocation.EU;
        }
		// ReSharper disable once FunctionComplexityOverflow
		public bool ProvisionRemoteHostIfNeeded(string hostName, out bool didAddRemoteHostName)
		{
            // When already provisioned, this only reloads the properties and reports success.
            // Otherwise it submits a new MobileCnf built from the current properties, then writes
            // each app's permissions for its chosen AccessLevel. If the submitted configuration
            // has neither Internet nor LAN enabled, it finishes there. Otherwise it marks the host
            // as provisioned, turns LAN off, submits a second time and sets didAddRemoteHostName.
            // Returns false only from the two catch blocks.
            Mouse.OverrideCursor = Cursors.Wait;
            didAddRemoteHostName = false;
			try
			{
				// The existing configuration supplies the local host address, the Web API
				// addresses and the service-app flag, which are carried over unchanged.
				MobileCnf mc = provision.MobileCnf;
				if (!IsProvisioned)
				{
					var newProv = new MobileCnf(IsProvisioned, false, true,
					                       hostName, GetDefaultAppAccessLevel(), ToGeoLocation(DataCenter), SupportEmail,
					                       ProxyHost, ProxyPort, UseProxy, false, mc.NoahMobileLocalHostAddr, mc.LocalWEBAPIAuthorizationAddr, mc.LocalWEBAPIResourceAddr,
					                       mc.ServiceAppsEnabled);
					provision.MobileCnf = newProv;
					provision.Submit();

					// Service apps are skipped, but Apps already excludes them, so every app in
					// the collection is written.
					foreach (var app in this.Apps)
					{
					    if (!app.IsServiceApp)
						{
							businessApi.PutMobileAppPermissions(app.Id, this.GetAppPermissions(app.AccessLevel));
						}
					}

					// Checked on newProv, the object just submitted, before the second submit
					// changes LANEnabled.
					if (!newProv.InternetEnabled && !newProv.LANEnabled)
					{
				        // An empty message means OnConfigurationComplete only resets the cursor on
				        // the UI thread.
				        OnConfigurationComplete("", "", true, false);
						return true;
					}

					didAddRemoteHostName = true;
					// This value lasts only until the finally block, where RefreshData reloads
					// IsProvisioned from provision.MobileCnf.
					IsProvisioned = true;
					// Modifies the configuration object already assigned to provision, which is
					// then submitted again.
					provision.MobileCnf.LANEnabled = false;
					provision.Submit();
				}
			}
			catch (InvalidOperationException xe)
			{
			    // Matched by exact message text. This branch shows the .NET 4.5 notice directly
			    // instead of through OnConfigurationComplete.
			    if (xe.Message == exMessage)
			    {
			        var msg = Text.Get("MiscRes:ServerNet45");
			        var title = Text.Get("MiscRes:ServerNet45Caption"); 
			        CustomMessageBox.Show(msg, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
			    }
			    else
			    {
					log4net.l.log.Error(xe);
					var msg = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailable");
					var caption = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailableCaption"); 
					// With close false and hideMessage false, the message box is shown and the
					// cursor is reset on the UI thread.
					OnConfigurationComplete(msg, caption, false, false);
			    }
				return false;
			}
			catch (Exception xe)
			{
				log4net.l.log.Error(xe);

				var msg = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailable");
				var caption = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbNoahMobileServicesAreNotAvailableCaption"); 
				OnConfigurationComplete(msg, caption, false, false);
				return false;
			}
			finally
			{
				// Runs on every exit, including the early return and the caught failures, so
				// afterwards the properties always reflect what provision holds.
				this.RefreshData();
			}

		    // Passed with hideMessage true, so OnConfigurationComplete resets the cursor but does
		    // not display this text. This is also the path taken when the host was already
		    // provisioned.
		    string message =
		        $"Your remote host is now being provisioned, please be patient as this process may take up to 15 minutes.{Environment.NewLine}Once the process is completed, a log entry will be written to the Noah Server log informing you of the success.";
		    OnConfigurationComplete(message, "Provisioning", true, true);
			return true;
        }

		public DataProcessingAgreementModel GetAgreement(int CountryLCID)
		{
			// Fetched per country LCID and kept in theAgreement. Only the document, its version
			// and the two LCIDs reach the returned model.
			theAgreement = provision.GetAgreement(CountryLCID);
			DataProcessingAgreementModel result = new DataProcessingAgreementModel();
			result.DocumentVersionNumber = theAgreement.DocumentVersionNumber;
			result.Document = theAgreement.Document;
			result.CountryLCID = theAgreement.CountryLCID;
			result.LanguageLCID = theAgreement.LanguageLCID;
			return result;
		}

		/// <summary>
		/// Requires an earlier GetAgreement on this instance, because it edits that stored
		/// agreement. The user's details and language are copied onto it before it is submitted
		/// through provision.
		/// </summary>
		public void AcceptAgreement(DataProcessingAgreementModel agreement)
		{
			theAgreement.Email = agreement.Email;
			theAgreement.LanguageLCID = agreement.LanguageLCID;
			theAgreement.Name = agreement.Name;
			theAgreement.Title = agreement.Title;
			theAgreement.Company = agreement.Company;
			provision.PutAgreement(theAgreement);
		}   

		/// <summary>
        /// Check the noah server is a demo license type
        /// </summary>
        /// <returns>true if the noah server has a IsDemo license type false otherwise</returns>
        public bool IsNoahRunningOnDemoLicense()
		{
			return businessApi.IsDemoLicense;
		}

		private void OnConfigurationComplete(string message, string caption, bool close, bool hideMessage)
		{
			// The cursor and the message box must be touched on the UI thread, so calls from other
			// threads re-enter this method through a synchronous Dispatcher.Invoke.
			var uiDispatcher = Application.Current.Dispatcher;
			if (!uiDispatcher.CheckAccess())
			{
                uiDispatcher.Invoke(new Action<string, string, bool, bool>(this.OnConfigurationComplete), message, caption, close, hideMessage);
				return;
			}

            Mouse.OverrideCursor = null;
            // Nothing is shown for a null or empty message, or when hideMessage is true.
            if (!string.IsNullOrEmpty(message) && !hideMessage)
            {
                CustomMessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
		}

		#endregion

		// used to lock, wait and notify
		private static Object LockObj = new Object();
    }
}
