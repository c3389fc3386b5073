/*
 * Declares serializable data-transfer shapes for moving patient records: sessions that carry their
 * actions, export and import bundles of patient-level data, an actions-only import keyed by two
 * Guids, and a user record. The types hold data only and have no behaviour, so any filling,
 * ordering or checking of the arrays happens in the code that builds or reads them.
 * PatientExportData and PatientImportData have the same members, except that only the export
 * carries a Noah4Patient.
 */
using System;
using System.Collections.Generic;

namespace NoahSystemCS_SharedLib
{
    /// <summary>
    /// The attribute lets the runtime serializer include this type; the base Noah4Session and every
    /// field type must also be serializable, or serialization fails.
    /// </summary>
    [Serializable]
    public class Noah4SessionEx : Noah4Session
    {
        /// <summary>
        /// This field has no initializer, so it stays null unless the builder assigns it; readers
        /// should not assume an empty array.
        /// </summary>
        public Noah4ActionEx[] Noah4Actions;
    }

    [Serializable]
    public class Noah4ActionEx
    {
        public Noah4Action Noah4Action;
        /// <summary>
        /// These are integer references paired with the wrapped action, and like every array here
        /// they default to null.
        /// </summary>
        public int[] Actionrefs;
    }

    [Serializable]
    public class PatientExportData
    {
        public Noah4Patient Noah4Patient;
        /// <summary>
        /// The name is singular, but the field holds every exported session, each with its own
        /// actions.
        /// </summary>
        public Noah4SessionEx[] Noah4Session;
        public Noah4PatientComment[] Noah4PatientComments;
        public Noah4PatientModuleSetupData[] Noah4PatientModuleSetupDatas;
        public Noah4Category[] Noah4CategoryReferences;
        public Noah4PatientData Noah4PatientData;
        public Noah4PatientIdentification[] Noah4PatientIdentifications;
    }

    [Serializable]
    public class PatientImportData
    {
        /// <summary>
        /// The target patient is not carried in this object, unlike in PatientExportData.
        /// </summary>
        public Noah4SessionEx[] Noah4Session;
        public Noah4PatientComment[] Noah4PatientComments;
        public Noah4PatientModuleSetupData[] Noah4PatientModuleSetupDatas;
        public Noah4Category[] Noah4CategoryReferences;
        public Noah4PatientData Noah4PatientData;
        public Noah4PatientIdentification[] Noah4PatientIdentifications;
    }

    [Serializable]
    public class PatientImportActionsDataES
    {
        /// <summary>
        /// This is a flat list of actions rather than sessions; the two Guids below name the
        /// patient and user it applies to, and they stay Guid.Empty if never set.
        /// </summary>
        public List<Noah4ActionEx> PatientSessionsAndActions;
        public Guid PatientId;
        public Guid CurrentSelectedUserId;
    }

    [Serializable]
    public class PatientImportPatientData
    {
        public Noah4PatientComment[] Noah4PatientComments;
        public Noah4PatientModuleSetupData[] Noah4PatientModuleSetupDatas;
        public Noah4Category[] Noah4CategoryReferences;
        public Noah4PatientData Noah4PatientData;
        public Noah4PatientIdentification[] Noah4PatientIdentifications;
    }

    [Serializable]
    public class NoahESUser
    {
        /// <summary>
        /// Backing fields for the properties below; each property reads and writes its field
        /// directly with no checks.
        /// </summary>
        private Guid _useraccountid;
        private int _legacyuserid;
        private string _initials;
        private bool _isemailverified;
        /// <summary>
        /// The default store is nullable, so a user may have none, unlike UserAccountId, which
        /// always holds a value.
        /// </summary>
        private Guid? _defaultstoreid;
        private bool _isactive;
        private bool _islocked;
        /// <summary>
        /// These are null when the event was never recorded, whereas Created and Updated are
        /// non-nullable and default to DateTime.MinValue.
        /// </summary>
        private DateTime? _lastpasswordreset;
        private DateTime? _lastlogin;
        private DateTime _created;
        private DateTime _updated;
        private string _emailaddress;
        private NoahESRoleId _noahroleid;
        private string _firstname;
        private string _middlename;
        private string _lastname;
        private string _image;
        private string _notes;
        private string _phonenumber;

        public Guid UserAccountId { get { return _useraccountid; } set { _useraccountid = value; } }
        public int LegacyUserId { get { return _legacyuserid; } set { _legacyuserid = value; } }
        public string Initials { get { return _initials; } set { _initials = value; } }
        public bool IsEmailVerified { get { return _isemailverified; } set { _isemailverified = value; } }
        public Guid? DefaultStoreId { get { return _defaultstoreid; } set { _defaultstoreid = value; } }
        public bool IsActive { get { return _isactive; } set { _isactive = value; } }
        public bool IsLocked { get { return _islocked; } set { _islocked = value; } }
        public DateTime? LastPasswordReset { get { return _lastpasswordreset; } set { _lastpasswordreset = value; } }
        public DateTime? LastLogin { get { return _lastlogin; } set { _lastlogin = value; } }
        public DateTime Created { get { return _created; } set { _created = value; } }
        public DateTime Updated { get { return _updated; } set { _updated = value; } }
        public string EmailAddress { get { return _emailaddress; } set { _emailaddress = value; } }
        public NoahESRoleId NoahRoleId { get { return _noahroleid; } set { _noahroleid = value; } }
        public string FirstName { get { return _firstname; } set { _firstname = value; } }
        public string MiddleName { get { return _middlename; } set { _middlename = value; } }
        public string LastName { get { return _lastname; } set { _lastname = value; } }
        public string Image { get { return _image; } set { _image = value; } }
        public string Notes { get { return _notes; } set { _notes = value; } }
        public string PhoneNumber { get { return _phonenumber; } set { _phonenumber = value; } }
    }
}
