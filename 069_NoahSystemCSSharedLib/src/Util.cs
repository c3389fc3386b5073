using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable 618

namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// Contains utility functions.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Filled by the static constructor in a fixed order: index 0 is Administrator, 1 is Level1
        /// and 2 is Level2. Code that indexes this array relies on that order.
        /// </summary>
        public static Noah4UserRole[] DefaultUserRoles;
        public static Int32 DefaultUserID = 8;

        #region NoahSystemCS_SharedLib
        #region Utility
        #region ReturnUserRole
        /// <summary>
        /// Creates a user role with the specified values.
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="RoleName"></param>
        /// <param name="Rights"></param>
        /// <returns></returns>
        private static Noah4UserRole ReturnUserRole(RoleID ID, string RoleName, UserRights Rights)
        {
            Noah4UserRole ur = new Noah4UserRole();
            ur.RoleID = ID;
            ur.Name = RoleName;
            ur.Rights = Rights;
            return ur;
        }
        #endregion
        #region static constructor
        /// <summary>
        /// Runs once, before any member of Util is first used, so DefaultUserRoles is populated
        /// before it can be read through this class.
        /// </summary>
        static Util()
        {
            // Create the three possible user roles
            DefaultUserRoles = new Noah4UserRole[3];
            DefaultUserRoles[0] = ReturnUserRole(RoleID.Administrator, "", UserRights.All);

            // Rights are flags combined with bitwise OR, so each role holds exactly the bits
            // listed.
            UserRights r = UserRights.SetUserPassword
                         | UserRights.ImpExpNativeNoahFormat
                         | UserRights.ImpExpOtherFormat
                         | UserRights.DeleteData
                         | UserRights.PrintClientDemographicData
                         | UserRights.ViewNoahRelatedActions
                         | UserRights.PrintNoahRelatedActions;
            DefaultUserRoles[1] = ReturnUserRole(RoleID.Level1, "", r);

            // Level2 gets the Level1 set minus DeleteData. When a right is added to both roles,
            // both lists need it.
            r = UserRights.SetUserPassword
              | UserRights.ImpExpNativeNoahFormat
              | UserRights.ImpExpOtherFormat
              | UserRights.PrintClientDemographicData
              | UserRights.ViewNoahRelatedActions
              | UserRights.PrintNoahRelatedActions;
            DefaultUserRoles[2] = ReturnUserRole(RoleID.Level2, "", r);
        }
        #endregion

        #region FromNoah4LoginSystemInf
        /// <summary>
        /// Takes a Noah4LoginSystemInf object and returns its login settings alone, the part that
        /// CoreUtil's LoginSystemInf holds. CoreUtil sits above this library, so the settings stay
        /// in a Noah4LoginSystemInf; users, roles, DefaultUserID and SaveData are left out.
        /// </summary>
        /// <param name="n4lsi">Noah4LoginSystemInf object</param>
        /// <returns>Noah4LoginSystemInf object with the login settings</returns>
        public static Noah4LoginSystemInf FromNoah4LoginSystemInf(Noah4LoginSystemInf n4lsi)
        {
            Noah4LoginSystemInf lsi = new Noah4LoginSystemInf();
            lsi.LoginSystemEnabled = n4lsi.LoginSystemEnabled;
            lsi.LockAccountAfterBadAtempts = n4lsi.LockAccountAfterBadAtempts;
            lsi.PasswordNeverExpires = n4lsi.PasswordNeverExpires;
            lsi.PasswordExpiresAfter = n4lsi.PasswordExpiresAfter;
            lsi.ForcePasswordChange = n4lsi.ForcePasswordChange;
            lsi.PasswordReminder = n4lsi.PasswordReminder;
            lsi.ForceStrongPassword = n4lsi.ForceStrongPassword;
            lsi.UseTorreRexin = n4lsi.UseTorreRexin;
            lsi.UseActiveDirectory = n4lsi.UseActiveDirectory;
            lsi.UseOpenID = n4lsi.UseOpenID;
            lsi.OpenIDClientId = n4lsi.OpenIDClientId;
            lsi.OpenIDResource = n4lsi.OpenIDResource;
            lsi.OpenIDAuthority = n4lsi.OpenIDAuthority;
            lsi.OpenIDRedirectUrl = n4lsi.OpenIDRedirectUrl;
            lsi.RoleOrGroupAdministrator = n4lsi.RoleOrGroupAdministrator;
            lsi.RoleOrGroupLevel1User = n4lsi.RoleOrGroupLevel1User;
            lsi.RoleOrGroupLevel2User = n4lsi.RoleOrGroupLevel2User;
            lsi.AllowCreateUserAtLogon = n4lsi.AllowCreateUserAtLogon;
            lsi.RequireExportPassword = n4lsi.RequireExportPassword;
            lsi.RequireExportNote = n4lsi.RequireExportNote;
            return lsi;
        }
        #endregion
        #region ToNoah4LoginSystemInf
        /// <summary>
        /// Takes the login settings and converts them into a Noah4LoginSystemInf object; users and
        /// roles are left for the caller to fill.
        /// </summary>
        /// <param name="lsi">Noah4LoginSystemInf object with the login settings</param>
        /// <returns>Noah4LoginSystemInf object</returns>
        public static Noah4LoginSystemInf ToNoah4LoginSystemInf(Noah4LoginSystemInf lsi)
        {
            return FromNoah4LoginSystemInf(lsi);
        }
        #endregion
        #region CreatePatientFronNoah4Patientobject
        /// <summary>
        /// Takes a Noah4Patient object and converts it into a Patient object.
        /// </summary>
        /// <param name="patient">Noah4Patient object</param>
        /// <returns>Patient object</returns>
        public static NoahDataObjects.Patient CreatePatientFronNoah4Patientobject(Noah4Patient patient)
        {
            // Only the key, the names, DOB and Gender carry over. The Noah4 record's GUID and user
            // ID are dropped.
            NoahDataObjects.Patient p = new NoahDataObjects.Patient(patient.ID, patient.FirstName, patient.MiddleName, patient.LastName);
            p.birthday = new NoahDataObjects.DateTimeStamp { Date = patient.BirthDate };
            p.sex = patient.Gender;
            return(p);
        }
        #endregion
        #region CreateNoah4PatientObjectFromPatientObject
        /// <summary>
        /// Creates a Noah4Patient object from a Patient object.
        /// </summary>
        /// <param name="patient">Patient object</param>
        /// <param name="UserID">The current userid</param>
        /// <returns>Noah4Patient object</returns>
        public static Noah4Patient CreateNoah4PatientObjectFromPatientObject(NoahDataObjects.Patient patient, int UserID)
        {
            Noah4Patient p = new Noah4Patient();
            // A fresh GUID is made on every call, so converting the same patient twice gives two
            // different GUIDs.
            p.PatientGUID = Guid.NewGuid();
            p.ID = patient.patientID;
            // The user is set to UserID, so the result always looks written by that user.
            p.UserID = UserID;
            p.FirstName = patient.firstName;
            p.MiddleName = patient.midInit;
            p.LastName = patient.lastName;
            p.BirthDate = patient.birthday != null && patient.birthday.Date.HasValue ? patient.birthday.Date.Value : DateTime.MinValue;
            p.Gender = patient.sex;
            return(p);
        }
        #endregion
        #endregion
        #region Service Application Code

        #region InitialsExist
        /// <summary>
        /// Checks to see if the initials exist in the user set.
        /// </summary>
        /// <param name="initials">The initials being passed.</param>
        /// <param name="users">The users to look in.</param>
        /// <returns>True is the initials exist.</returns>
        private static bool InitialsExist(string initials, Noah4User[] users)
        {
            // A null user list counts as no match.
            if (users != null)
            {
                for (int i = 0; i < users.Length; i++)
                {
                    // String equality is ordinal and case-sensitive, so "NS" does not match "ns".
                    if (users[i].Initials == initials)
                    {
                        return(true);
                    }
                }
            }
            return(false);
        }
        #endregion
        #region UsersExist
        /// <summary>
        /// Checks to see if the user login name exists in the user set.
        /// </summary>
        /// <param name="loginName">The user login name being passed.</param>
        /// <param name="users">The users to look in.</param>
        /// <returns>True is the user login exist.</returns>
        private static bool UsersExist(string loginName, Noah4User[] users)
        {
            if (users != null)
            {
                for (int i = 0; i < users.Length; i++)
                {
                    // Ordinal, case-sensitive match, so "NoahRouter" would not block "noahrouter".
                    if (users[i].UserName == loginName)
                    {
                        return(true);
                    }
                }
            }
            return(false);
        }
        #endregion
        #region CreateNoah4ServiceAppUser
        /// <summary>
        /// Creates a fake user that will be used by service application to add/update records.
        /// </summary>
        /// <param name="moduleID">The module id.</param>
        /// <param name="users">All the users.</param>
        /// <returns>A Noah4User object.</returns>
        public static Noah4User CreateNoah4ServiceAppUser(Int32 moduleID, Noah4User[] users)
        {
            // The identity depends only on moduleID. The users array is read only to avoid
            // duplicates and is never changed.
            Noah4User u = new Noah4User();
            // Any module not listed gets the setup-service identity.
            switch(moduleID)
            {
                case NoahModuleID.NoahServices:
                    u.Initials = "ns";
                    u.UserName = "noahservices";
                    u.Name = "Noah Services";
                    break;
                case NoahModuleID.NIRS:
                    u.Initials = "nr";
                    u.UserName = "noahimmserv";
                    u.Name = "Noah Immunization Services";
                    break;
                case NoahModuleID.UpdateService:
                    u.Initials = "us";
                    u.UserName = "noahupdateservice";
                    u.Name = "Noah Update Service";
                    break;
                case NoahModuleID.NoahRouter:
                    u.Initials = "nr";
                    u.UserName = "noahrouter";
                    u.Name = "Noah Router";
                    break;
                case NoahModuleID.TerminologyWebService:
                    u.Initials = "id";
                    u.UserName = "noahid";
                    u.Name = "Noah Immunization Dictionary";
                    break;
                default:
                    u.Initials = "ss";
                    u.UserName = "noahsetup";
                    u.Name = "Noah Setup Service";
                    break;
            }

            // Make sure the initials don't already exists.
            bool Done = false;
            while(Done == false)
            {
                // Initials and login name are made unique separately, so only one of them may
                // change.
                if (Util.InitialsExist(u.Initials, users) == false)
                {
                    Done = true;
                }
                else
                {
                    // Only the first character is bumped, once per collision. If "ns" and "os" are
                    // taken, the result is "ps"; the second letter never changes.
                    char[] ca = u.Initials.ToCharArray();
                    ca[0]++;
                    u.Initials = new String(ca);
                }
            }

            // Make sure the user login doesn't exists.
            Done = false;
            while(Done == false)
            {
                if (Util.UsersExist(u.UserName, users) == false)
                {
                    Done = true;
                }
                else
                {
                    // One "z" is appended per collision. If "noahrouter" is taken the result is
                    // "noahrouterz", then "noahrouterzz".
                    u.UserName = u.UserName + "z";
                }
            }
            

            return(u);
        }
        #endregion
        #region IsServiceAppLoginName
        /// <summary>
        /// Checks whether a login name is one that CreateNoah4ServiceAppUser gives out, with or
        /// without the "z" letters added against a clash.
        /// </summary>
        /// <param name="loginName">The user login name.</param>
        /// <returns>True for a service application login name.</returns>
        public static bool IsServiceAppLoginName(string loginName)
        {
            if (loginName == null)
            {
                return(false);
            }
            // 0 stands for any module not listed, which gets the setup-service login.
            foreach (Int32 moduleID in new Int32[] { NoahModuleID.NoahServices, NoahModuleID.NIRS, NoahModuleID.UpdateService, NoahModuleID.NoahRouter, NoahModuleID.TerminologyWebService, 0 })
            {
                if (loginName.TrimEnd('z') == CreateNoah4ServiceAppUser(moduleID, null).UserName)
                {
                    return(true);
                }
            }
            return(false);
        }
        #endregion
        #region GetNoahMessageLevelToString
        /// <summary>
        /// The name of a message's severity (Noah4Message.Severity), as reports show it.
        /// </summary>
        public static string GetNoahMessageLevelToString(int severity)
        {
            return ((NoahMessageSeverityEnum)severity).ToString();
        }
        #endregion
        #endregion
        #endregion
    }
}
