/*
 * Defines plain serializable data holders for login validation, engine commands, patient lookup,
 * update versions and duplicate-patient records. Each property just reads or writes its private
 * backing field with no checks, so any value, including null, is stored as given. Because the
 * classes are marked [Serializable], runtime formatters save the private fields by name rather
 * than the properties, so renaming a backing field changes the serialized form.
 */
using System;

namespace NoahSystemCS_SharedLib
{
    [Serializable]
    public class ValidateLogin
    {
        /// <summary>
        /// All three bool fields in this class start as false until a setter assigns them.
        /// </summary>
        private bool _isPreLogin;

        public bool isPreLogin
        {
            get
            {
                return _isPreLogin;
            }
            set
            {
                _isPreLogin = value;
            }
        }

        private bool _loginDisabled;

        public bool LoginDisabled
        {
            get
            {
                return _loginDisabled;
            }
            set
            {
                _loginDisabled = value;
            }
        }

        private LoginProvider _loginProvider;

        public LoginProvider LoginProvider
        {
            get
            {
                return _loginProvider;
            }
            set
            {
                _loginProvider = value;
            }
        }

        /// <summary>
        /// The password is held exactly as assigned; no trimming, hashing or null check happens
        /// here.
        /// </summary>
        private string _password;

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// The setter stores the array reference itself, so later changes the caller makes to that
        /// array are visible through this object.
        /// </summary>
        private string[] _providerKeys;

        public string[] providerKeys
        {
            get
            {
                return _providerKeys;
            }
            set
            {
                _providerKeys = value;
            }
        }

        private RoleID _providerType;

        public RoleID providerType
        {
            get
            {
                return _providerType;
            }
            set
            {
                _providerType = value;
            }
        }

        private Noah4ManageSingleSignOnID _manageSingleSignOnID;

        public Noah4ManageSingleSignOnID manageSingleSignOnID
        {
            get
            {
                return _manageSingleSignOnID;
            }
            set
            {
                _manageSingleSignOnID = value;
            }
        }

        private Noah4User _user;

        public Noah4User user
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }
    }

    /// <summary>
    /// An unset Command holds the enum's zero value, since the field is never initialised.
    /// </summary>
    [Serializable]
    public class Noah4EngineCommand
    {
        private Noah4EngineCommandEnum _command;

        public Noah4EngineCommandEnum Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        /// <summary>
        /// These two members are public fields, not properties, so they are read and written
        /// directly with no accessor in between.
        /// </summary>
        public bool SkipSendEvent;

        /// <summary>
        /// Typed as object, so whatever is stored here must itself be serializable for the whole
        /// command to serialize; otherwise the formatter throws a SerializationException.
        /// </summary>
        public object Data;
    }

    [Serializable]
    public class PatientResolveData
    {
        /// <summary>
        /// With no other constructor declared, this empty one behaves the same as the default one
        /// and leaves every field at its default.
        /// </summary>
        public PatientResolveData()
        {
        }

        /// <summary>
        /// Starts as false, with first and last name as null, until a caller sets them.
        /// </summary>
        private bool _searchBESPID;

        public bool SearchBESPID
        {
            get
            {
                return _searchBESPID;
            }

            set
            {
                _searchBESPID = value;
            }
        }

        private string _firstName;

        public string FirstName
        {
            get
            {
                return _firstName;
            }

            set
            {
                _firstName = value;
            }
        }

        private string _lastName;

        public string LastName
        {
            get
            {
                return _lastName;
            }

            set
            {
                _lastName = value;
            }
        }

    }

    [Serializable]
    public class SystemUpdateHelperVersion
    {
        private bool _isExternalVersion;

        public bool IsExternalVersion
        {
            get
            {
                return _isExternalVersion;
            }
            set
            {
                _isExternalVersion = value;
            }
        }

        /// <summary>
        /// No range check is applied, so zero or negative values are accepted, and zero is what an
        /// unset instance holds.
        /// </summary>
        private int _version;

        public int Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

    }

    [Serializable]
    public class DuplicatePatientsData
    {
        /// <summary>
        /// ID is 0 on a new instance, so 0 cannot be told apart from an unassigned record here.
        /// </summary>
        private int _id;

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        private string _firstName;

        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                _firstName = value;
            }
        }

        private string _lastName;

        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                _lastName = value;
            }
        }

        private string _middleName;

        public string MiddleName
        {
            get
            {
                return _middleName;
            }
            set
            {
                _middleName = value;
            }
        }

        /// <summary>
        /// DateTime is a value type, so an unset birth date reads as DateTime.MinValue, not null.
        /// </summary>
        private DateTime _birthDate;

        public DateTime BirthDate
        {
            get
            {
                return _birthDate;
            }
            set
            {
                _birthDate = value;
            }
        }

        /// <summary>
        /// Held as a short with no mapping or limits in this class, so any short value is accepted.
        /// </summary>
        private short _gender;

        public short Gender
        {
            get
            {
                return _gender;
            }
            set
            {
                _gender = value;
            }
        }

        /// <summary>
        /// Kept as a string, so the value stays exactly as assigned, including leading zeros and
        /// separators.
        /// </summary>
        private string _ssNumber;

        public string SSNumber
        {
            get
            {
                return _ssNumber;
            }
            set
            {
                _ssNumber = value;
            }
        }

        private string _city;

        public string City
        {
            get
            {
                return _city;
            }
            set
            {
                _city = value;
            }
        }

        /// <summary>
        /// Like the other string fields, this stays null until it is set.
        /// </summary>
        private string _patientNo;

        public string PatientNo
        {
            get
            {
                return _patientNo;
            }
            set
            {
                _patientNo = value;
            }
        }
    }
}
