using System;

namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// Provides the user name and password hash code.
    /// </summary>
    [Serializable()]
    public class Noah4ValidateUser
    {
        /// <summary>
        /// These fields are serialized by name, so their names are part of what client and server
        /// exchange.
        /// </summary>
        private String s;
        private Int32 t;
        private Boolean u;

        /// <summary>
        /// The user login name.
        /// </summary>
        public String UserName
        {
            get
            {
                return(s);
            }
            set
            {
                s = value;
            }
        }

        /// <summary>
        /// The hash code of the password.
        /// </summary>
        public Int32 PasswordHashCode
        {
            get
            {
                return(t);
            }
            set
            {
                // This carries an Int32 hash code, not the password itself.
                t = value;
            }
        }

        /// <summary>
        /// Whether to validate the password or not.
        /// </summary>
        public Boolean ValidatePassword
        {
            // Defaults to false when never set.
            get
            {
                return (u);
            }
            set
            {
                u = value;
            }
        }

        /// <summary>
        /// Contains client-side hash of the password so the clear text password is not sent across the wire.
        /// Only inlcuded if ProtocolVersion >= v5.8.1 on client and server
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded=2)]
        public string PasswordClientHash;

    }
}
