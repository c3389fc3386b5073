/*
 * Holds login and account settings as twenty public fields. The fields are filled either one by
 * one after the parameterless constructor, or all at once through the second constructor, which
 * copies each argument into the field of the same name.
 */
namespace CoreUtil
{
    public class LoginSystemInf
    {
        public bool LoginSystemEnabled;
        public int LockAccountAfterBadAtempts;
        /// <summary>
        /// PasswordNeverExpires and PasswordExpiresAfter are independent fields. Nothing here ties
        /// them together, so each reader of this object decides which one applies.
        /// </summary>
        public bool PasswordNeverExpires;
        public int PasswordExpiresAfter;
        public bool ForcePasswordChange;
        public bool PasswordReminder;
        public bool ForceStrongPassword;
        public bool UseTorreRexin;
        public bool UseActiveDirectory;
        public bool UseOpenID;
        /// <summary>
        /// The OpenID strings are stored exactly as given, null included, whatever UseOpenID holds.
        /// </summary>
        public string OpenIDClientId;
        public string OpenIDResource;
        public string OpenIDAuthority;
        public string OpenIDRedirectUrl;
        public string RoleOrGroupAdministrator;
        public string RoleOrGroupLevel1User;
        public string RoleOrGroupLevel2User;
        public bool AllowCreateUserAtLogon;
        public bool RequireExportPassword;
        public bool RequireExportNote;
        /// <summary>
        /// Every field keeps its default value: false, 0 or null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LoginSystemInf()
        {
        }

        /// <summary>
        /// The parameters follow the field order one for one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LoginSystemInf(bool loginSystemEnabled, int lockAccountAfterBadAtempts, bool passwordNeverExpires, int passwordExpiresAfter, bool forcePasswordChange, bool passwordReminder, bool forceStrongPassword, bool useTorreRexin, bool useActiveDirectory, bool useOpenID, string openIDClientId, string openIDResource, string openIDAuthority, string openIDRedirectUrl, string roleOrGroupAdministrator, string roleOrGroupLevel1User, string roleOrGroupLevel2User, bool allowCreateUserAtLogon, bool requireExportPassword, bool requireExportNote)
        {
            // The arguments are assigned without any checks. Many parameters share a type, for
            // example the bools, so swapping two of them in a call still compiles and silently
            // sets the wrong setting.
            LoginSystemEnabled = loginSystemEnabled;
            LockAccountAfterBadAtempts = lockAccountAfterBadAtempts;
            PasswordNeverExpires = passwordNeverExpires;
            PasswordExpiresAfter = passwordExpiresAfter;
            ForcePasswordChange = forcePasswordChange;
            PasswordReminder = passwordReminder;
            ForceStrongPassword = forceStrongPassword;
            UseTorreRexin = useTorreRexin;
            UseActiveDirectory = useActiveDirectory;
            UseOpenID = useOpenID;
            OpenIDClientId = openIDClientId;
            OpenIDResource = openIDResource;
            OpenIDAuthority = openIDAuthority;
            OpenIDRedirectUrl = openIDRedirectUrl;
            RoleOrGroupAdministrator = roleOrGroupAdministrator;
            RoleOrGroupLevel1User = roleOrGroupLevel1User;
            RoleOrGroupLevel2User = roleOrGroupLevel2User;
            AllowCreateUserAtLogon = allowCreateUserAtLogon;
            RequireExportPassword = requireExportPassword;
            RequireExportNote = requireExportNote;
        }
    }
}
