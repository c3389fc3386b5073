using System;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Web.Security.AntiXss;

namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// Provides the user name and password hash code.
    /// </summary>
    [Serializable()]
    public class Noah4ValidateUserSingleSignOn : Noah4ValidateUser
    {
        /// <summary>
        /// Adds SSO data to the inherited user name, hash code and flags. These fields are also
        /// serialized by name.
        /// </summary>
        private LoginProvider v;
        private String[] w;
        private RoleID x;

        /// <summary>
        /// Single Sign On Login provider.
        /// </summary>
        public LoginProvider LoginProvider
        {
            get
            {
                return(v);
            }
            set
            {
                v = value;
            }
        }

        /// <summary>
        /// SSO provider keys of a single user login. Contains the NameIdentifier required for
        /// SAML auth and then attribute keys.
        /// </summary>
        public String[] ProviderKeys
        {
            // Null unless assigned, so readers must handle a missing array.
            get
            {
                return(w);
            }
            set
            {
                w = value;
            }
        }

        /// <summary>
        /// The RoleID to assign the user. Only valid if creating the user account.
        /// </summary>
        public RoleID Role
        {
            get
            {
                return(x);
            }
            set
            {
                x = value;
            }
        }


    }
}
