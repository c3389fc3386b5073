/*
 * Exposes LicenseManager to a connected client. Each licence call is forwarded unchanged to the
 * manager passed at construction, and disposal releases the client connection through ManagerIF.
 */
using NoahLib;
using NoahServerCore;
using NoahServerLib;
using System;


namespace NoahL
{
    /// <summary>
    /// 라이센스에 대한 ManagerIF
    /// </summary>
    public class LicenseManagerIF : ManagerIF, INoahLicenseManager
    {
        #region Constructor
        LicenseManager licenseManager = null;
        /// <summary>
        /// The manager is shared, not owned: disposal does not touch it, and a null manager makes
        /// every forwarded call throw.
        /// </summary>
        public LicenseManagerIF(INoahClient noahClient, LicenseManager licenseManager)
            : base(noahClient)
        {
            this.licenseManager = licenseManager;
        }

        private bool disposed = false;
        /// <summary>
        /// These methods hide the base methods rather than override them, so which Dispose runs
        /// depends on the reference type. Both paths end in ManagerIF.InternalDispose, which drops
        /// the client connection.
        /// </summary>
        public new void Dispose()
        {
            InternalDispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The local disposed flag is not set here, so running only once depends on the base
        /// class's own flag.
        /// </summary>
        protected new void InternalDispose(bool disposing)
        {
            if (disposed)
                return;

            //Invoke base class
            base.InternalDispose(disposing);
        }

        #endregion
       
        #region INoahLicenseManager Members
        public void GetLicenseInfo(out NoahDataObjects.LicenseInfo licenseInfo)
        {
            
            licenseManager.GetLicenseInfo(out licenseInfo);
        }

        public void CheckLicense()
        {
            // Exceptions from the check, such as a missing or exceeded licence, pass straight
            // through to the caller.
            licenseManager.CheckLicense();
        }

        #endregion

        #region ILicenseManager Members

        public void IncrementNumberOfRunningLicenses()
        {
            licenseManager.IncrementNumberOfRunningLicenses();
        }

        public void DecrementNumberOfRunningLicenses()
        {
            licenseManager.DecrementNumberOfRunningLicenses();
        }

        public void ObtainLicense()
        {
            licenseManager.ObtainLicense();
        }

        #endregion
    }
}
