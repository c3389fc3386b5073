using System;
using System.IO.Compression;

namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// Contains submitted user SSO IDs to be managed.
    /// </summary>
    [Serializable()]
    public class Noah4ManageSingleSignOnID
    {
        /// <summary>
        /// Fields are serialized by name, so renaming them changes the form that client and server
        /// exchange.
        /// </summary>
        private Int32 y;
        private LoginProvider z;
        private String[] aa;
        private Boolean ab;

        /// <summary>
        /// The user ID to manage.
        /// </summary>
        public Int32 UserID
        {
            // Defaults to 0 when never set.
            get
            {
                return(y);
            }
            set
            {
                y = value;
            }
        }

        /// <summary>
        /// SSO login provider to manage.
        /// </summary>
        public LoginProvider LoginProvider
        {
            get
            {
                return(z);
            }
            set
            {
                z = value;
            }
        }

        /// <summary>
        /// Write/Delete these SSO provider keys. Contains the NameIdentifier required for
        /// SAML auth and then attribute keys.
        /// </summary>
        public String[] ProviderKeys
        {
            get
            {
                return(aa);
            }
            set
            {
                aa = value;
            }
        }

        /// <summary>
        /// If the ID is to be deleted or not.
        /// </summary>
        public bool DeleteID
        {
            // False by default, so a new instance asks for the keys to be written rather than
            // deleted.
            get
            {
                return(ab);
            }
            set
            {
                ab = value;
            }
        }

    }
}
