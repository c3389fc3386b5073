/*
 * Holds fixed patient column names and single-line text helpers for app permissions and mobile
 * apps. SQLSearchColumns lists the columns a patient search may match. SQLPatientsColumnsMap pairs
 * each patient column name with itself and keeps its keys sorted. MakeAppPermission forwards to
 * the AppPermission factory, and CmpPermissionID orders permissions by ID. The Format methods turn
 * permissions, permission IDs and mobile apps into one line of text each, writing "null" for a
 * null array.
 */
using System;
using System.Collections.Generic;
using NoahDataObjects;

namespace CoreUtil
{
    public class DBUtils
    {
        /// <summary>
        /// Column names a patient search may match on. Each one is also a key in
        /// SQLPatientsColumnsMap. ID, Opened, AccessLevel, Language, MedicalID, CreateTime,
        /// LegalAttributes and AdditionalInformation appear only in the map.
        /// </summary>
        public static readonly string[] SQLSearchColumns =
        {
            "OwnerUserID",
            "MiscID",
            "LastName",
            "FirstName",
            "BirthDate",
            "Email",
            "Location",
            "SSN",
            "LicenseNumber",
            "ZipCode",
            "StreetAdress1",
            "CustomInfo1",
            "CustomInfo2",
            "CustomInfo3",
            "Custom10",
            "Custom11",
            "Custom12",
            "City",
            "State",
            "AlternativeMedicalId1",
            "AlternativeMedicalId2",
            "Gender",
            "Title"
        };

        /// <summary>
        /// Every key maps to the identical name, so a lookup either returns the column name
        /// unchanged or finds nothing. The collection initializer calls Add, so adding a repeated
        /// key would throw when the class is first initialised.
        /// </summary>
        public static readonly SortedDictionary<string, string> SQLPatientsColumnsMap =
            new SortedDictionary<string, string>
            {
                { "OwnerUserID", "OwnerUserID" },
                { "ID", "ID" },
                { "Opened", "Opened" },
                { "MiscID", "MiscID" },
                { "LastName", "LastName" },
                { "FirstName", "FirstName" },
                { "BirthDate", "BirthDate" },
                { "AccessLevel", "AccessLevel" },
                { "Email", "Email" },
                { "Language", "Language" },
                { "Location", "Location" },
                { "LicenseNumber", "LicenseNumber" },
                { "MedicalID", "MedicalID" },
                { "SSN", "SSN" },
                { "ZipCode", "ZipCode" },
                { "StreetAdress1", "StreetAdress1" },
                { "CustomInfo1", "CustomInfo1" },
                { "CustomInfo2", "CustomInfo2" },
                { "CustomInfo3", "CustomInfo3" },
                { "CreateTime", "CreateTime" },
                { "Custom10", "Custom10" },
                { "Custom11", "Custom11" },
                { "Custom12", "Custom12" },
                { "City", "City" },
                { "State",  "State" },
                { "AlternativeMedicalId1", "AlternativeMedicalId1" },
                { "AlternativeMedicalId2", "AlternativeMedicalId2" },
                { "Gender", "Gender" },
                { "Title", "Title" },
                { "LegalAttributes", "LegalAttributes" },
                { "AdditionalInformation", "AdditionalInformation" },
            };

        public static readonly string ActionSelectColumns = "";

        /// <summary>
        /// Passes every argument, in the same order and unchanged, to
        /// AppPermission.MakeAppPermission.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static AppPermission MakeAppPermission(int permissionID, string name, DataType type, bool required, bool def, bool readOnly, int minLength, int maxLength)
        {
            return AppPermission.MakeAppPermission(permissionID, name, type, required, def, readOnly, minLength, maxLength);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static AppPermission[] GetDefaultAppPermissions()
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LogAppPermissions(AppPermission[] ap)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildActionQuery(string DBPrefix, int PatientID, ActionFilter ActionFilter)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildUpdatedPatientsQuery(string DBPrefix, DateTime StartDateTime, DateTime? EndDateTime)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildUpdatedActionQuery(string DBPrefix, DateTime StartDateTime, DateTime? EndDateTime, int[] DataTypes)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildActionReferencedByQuery(string DBPrefix)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildPatientsFromSessionsQuery(string DBPrefix, int[] SessionIDs)
        {
            return null;
        }

        /// <summary>
        /// Orders permissions by PermissionID, for sorting.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int CmpPermissionID(AppPermission ap1, AppPermission ap2)
        {
            // CompareTo returns a negative, zero or positive number, so IDs 3 and 7 give a
            // negative result and ap1 sorts first. The signature fits Comparison<AppPermission>,
            // so Array.Sort(aps, CmpPermissionID) sorts in ascending ID order. A null argument
            // throws.
            return ap1.PermissionID.CompareTo(ap2.PermissionID);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatAppPermission(AppPermission ap)
        {
            // For example, ID 5 named Export, with Required true, Default and ReadOnly false and
            // lengths 0 and 10, gives "5 Export <Type> Required=True Default=False ReadOnly=False
            // Length=0-10". The <Type> part is whatever ToString gives for ap.Type.
            return string.Format("{0} {1} {2} Required={3} Default={4} ReadOnly={5} Length={6}-{7}", ap.PermissionID, ap.Name, ap.Type, ap.Required, ap.Default, ap.ReadOnly, ap.MinLength, ap.MaxLength);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatAppPermissions(AppPermission[] aps)
        {
            // Each element goes through FormatAppPermission and the results are joined with "; ".
            // An empty array therefore gives an empty string, and a null element throws inside
            // FormatAppPermission.
            return aps == null ? "null" : string.Join("; ", Array.ConvertAll(aps, FormatAppPermission));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckAppPermissionsArgs(string Fct, int ModuleID, int[] Permissions)
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatPermissionIDs(Int32[] PermissionIDs)
        {
            // IDs are joined with commas and no spaces, so {1, 2, 3} gives "1,2,3". An empty array
            // gives an empty string.
            return PermissionIDs == null ? "null" : string.Join(",", PermissionIDs);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatMobileApps(MobileApp[] apps)
        {
            // Uses the same layout as FormatAppPermissions. Each app becomes ModuleID, Name,
            // Version, MobileAppType and AcceptState separated by spaces, and the apps are joined
            // by "; ". A null element throws.
            return apps == null ? "null" : string.Join("; ", Array.ConvertAll(apps, a => string.Format("{0} {1} {2} {3} {4}", a.ModuleID, a.Name, a.Version, a.MobileAppType, a.AcceptState)));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ActionEx ActionToActionEx(int PatientID, NoahDataObjects.Action a)
        {
            return null;
        }

        private static bool GetStringFromJournalBlobThreadRunning = false;
        private static byte[] PublicJournalBlob = null;
        private static string JournalBlobFilter = null;
        private static bool JournalBlobResult = false;
        private static object JournalBlobLock = new object();

        private static System.Threading.AutoResetEvent JournalBlobThreadEvent = new System.Threading.AutoResetEvent(false);
        private static System.Threading.AutoResetEvent JournalBlobFunctionEvent = new System.Threading.AutoResetEvent(false);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void GetStringFromJournalBlobThread()
        {
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetStringFromJournalBlob(Byte[] publicBlob, string filter)
        {
            return true;
        }
    }
    
}
