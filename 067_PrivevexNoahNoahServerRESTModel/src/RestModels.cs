/*
 * Holds plain data for a REST layer: a patient record, a per-module patient setup blob, a protocol
 * code with its data types, and server properties with a version. Each value sits in a private
 * field behind a get/set pair that stores or returns it unchanged, with no validation, conversion
 * or cross-field logic. Length and email rules exist only as DataAnnotations attributes, which
 * take effect only when something runs a validator over the object. Objects are built with
 * parameterless constructors and then filled by setting properties in any order; ServerProperties
 * refers to a ServerVersion instance rather than copying its numbers.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using NoahServerLib;
using NoahDataInterfaces;
using NoahGlobalObjects;

namespace Privevex.Noah.NoahServerRESTModel
{
	/// <summary>
	/// Patient record keyed by PatientGUID and PatientNo, carrying names, address, phone, contact,
	/// insurance and bookkeeping values; every accessor and the constructor are marked NoInlining,
	/// so the JIT keeps each one as a separate call.
	/// </summary>
	public class Patient : BasicObject
	{
		private Guid _patientGuid;
		private string _patientNo;
		private string _createdBy;
		/// <summary>
		/// Starts as true, so a new Patient counts as active until set otherwise. Every other field
		/// starts at its type default: null strings, Guid.Empty, 0 and DateTime.MinValue.
		/// </summary>
		private bool _activePatient = true;
		private string _firstName;
		private string _middleName;
		private string _lastName;
		/// <summary>
		/// Held as a short with no range check, so any short value is accepted and stored.
		/// </summary>
		private short _gender;
		/// <summary>
		/// Stays DateTime.MinValue until assigned, so an unset birth date can't be told apart from
		/// one set to that value.
		/// </summary>
		private DateTime _birthDate;
		private string _salutation;
		private string _title;
		private string _address1;
		private string _address2;
		private string _address3;
		private string _province;
		private string _zip;
		private string _city;
		private string _country;
		private string _homePhone;
		private string _workPhone;
		private string _mobilePhone;
		private string _emailAddress;
		private string _ssNumber;
		private string _physician;
		private string _referral;
		private string _insurance1;
		private string _insurance2;
		private string _other1;
		private string _other2;
		/// <summary>
		/// A stored number only; nothing in this class counts sessions, and negative values are
		/// accepted.
		/// </summary>
		private int _sessionCount;
		private DateTime _lastModifiedDate;

		/// <summary>
		/// Does nothing itself; all initial state comes from the field initializers above.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Patient()
		{
		}

		public Guid PatientGUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _patientGuid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_patientGuid = value;
			}
		}

		public string PatientNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _patientNo;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_patientNo = value;
			}
		}

		/// <summary>
		/// Both attributes cap the value at 3 characters, but the setter doesn't enforce this.
		/// Assigning "ABCD" succeeds, and only a validation pass such as
		/// Validator.TryValidateObject reports it; null passes both attributes.
		/// </summary>
		[StringLength(3)]
		[MaxLength(3)]
		public string CreatedBy
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _createdBy;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_createdBy = value;
			}
		}

		public bool ActivePatient
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _activePatient;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_activePatient = value;
			}
		}

		/// <summary>
		/// Uses the 30-character cap that most name, address and phone fields share. A 31-character
		/// name is stored as is and fails only when validated.
		/// </summary>
		[MaxLength(30)]
		[StringLength(30)]
		public string FirstName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _firstName;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_firstName = value;
			}
		}

		[StringLength(30)]
		[MaxLength(30)]
		public string MiddleName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _middleName;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_middleName = value;
			}
		}

		[StringLength(30)]
		[MaxLength(30)]
		public string LastName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _lastName;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_lastName = value;
			}
		}

		public short Gender
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _gender;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_gender = value;
			}
		}

		public DateTime BirthDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _birthDate;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_birthDate = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string Salutation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _salutation;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_salutation = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _title;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_title = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string Address1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _address1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_address1 = value;
			}
		}

		[StringLength(30)]
		[MaxLength(30)]
		public string Address2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _address2;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_address2 = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string Address3
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _address3;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_address3 = value;
			}
		}

		[StringLength(30)]
		[MaxLength(30)]
		public string Province
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _province;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_province = value;
			}
		}

		/// <summary>
		/// Capped at 20 characters rather than the 30 used by the surrounding address fields.
		/// </summary>
		[MaxLength(20)]
		[StringLength(20)]
		public string Zip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _zip;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_zip = value;
			}
		}

		[StringLength(30)]
		[MaxLength(30)]
		public string City
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _city;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_city = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string Country
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _country;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_country = value;
			}
		}

		[StringLength(30)]
		[MaxLength(30)]
		public string HomePhone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _homePhone;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_homePhone = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string WorkPhone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _workPhone;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_workPhone = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string MobilePhone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _mobilePhone;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_mobilePhone = value;
			}
		}

		/// <summary>
		/// Checks format only when validated, and has no length attribute, so any length is
		/// accepted; a null value counts as valid.
		/// </summary>
		[EmailAddress]
		public string EmailAddress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _emailAddress;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_emailAddress = value;
			}
		}

		/// <summary>
		/// Uses the same 20-character cap as Zip, with the same validation-only enforcement.
		/// </summary>
		[StringLength(20)]
		[MaxLength(20)]
		public string SSNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _ssNumber;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_ssNumber = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string Physician
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _physician;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_physician = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string Referral
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _referral;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_referral = value;
			}
		}

		[StringLength(30)]
		[MaxLength(30)]
		public string Insurance1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _insurance1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_insurance1 = value;
			}
		}

		[StringLength(30)]
		[MaxLength(30)]
		public string Insurance2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _insurance2;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_insurance2 = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string Other1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _other1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_other1 = value;
			}
		}

		[MaxLength(30)]
		[StringLength(30)]
		public string Other2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _other2;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_other2 = value;
			}
		}

		public int SessionCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sessionCount;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sessionCount = value;
			}
		}

		/// <summary>
		/// Only holds a value; nothing here updates it when other properties change, so the caller
		/// must set it.
		/// </summary>
		public DateTime LastModifiedDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _lastModifiedDate;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_lastModifiedDate = value;
			}
		}
	}

	/// <summary>
	/// Ties a patient id and a module id to an opaque setup byte array, built with the empty
	/// constructor and then filled through the setters.
	/// </summary>
	public class PatientSetup : BasicObject
	{
		/// <summary>
		/// Kept as an int, while Patient is identified by PatientGUID and PatientNo; no code here
		/// maps one to the other.
		/// </summary>
		private int _patientId;
		private int _moduleId;
		private byte[] _setup;

		public int PatientId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _patientId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_patientId = value;
			}
		}

		public int ModuleId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _moduleId;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_moduleId = value;
			}
		}

		/// <summary>
		/// Returns the same array reference that was assigned, so a caller changing its bytes
		/// changes what this object holds; null until set.
		/// </summary>
		public byte[] Setup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _setup;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_setup = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PatientSetup()
		{
		}
	}

	/// <summary>
	/// Implements IProtocol with a short code and an array of short data type values, all stored as
	/// given.
	/// </summary>
	public class Protocol : IProtocol
	{
		private short _code;
		private short[] _dataTypes;

		public short Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _code;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_code = value;
			}
		}

		/// <summary>
		/// Returns the stored array reference itself; there are no checks on its length or
		/// contents, and it is null until assigned.
		/// </summary>
		public short[] DataTypes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _dataTypes;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_dataTypes = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Protocol()
		{
		}
	}

	/// <summary>
	/// Groups server version, a managed assembly name, the machine name and a DatabaseBlobs value;
	/// unlike Patient and PatientSetup it doesn't derive from BasicObject.
	/// </summary>
	public class ServerProperties
	{
		private ServerVersion _serverVersion;
		private string _dbManagedAssemblyName;
		private string _serverMachineName;
		private DatabaseBlobs _databaseBlobs;

		/// <summary>
		/// The property shares its type's name; it is null until assigned, so readers must allow
		/// for a missing version.
		/// </summary>
		public ServerVersion ServerVersion
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _serverVersion;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_serverVersion = value;
			}
		}

		public string DBManagedAssemblyName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _dbManagedAssemblyName;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_dbManagedAssemblyName = value;
			}
		}

		public string ServerMachineName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _serverMachineName;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_serverMachineName = value;
			}
		}

		/// <summary>
		/// Holds whatever DatabaseBlobs instance is assigned, by reference, and null until then.
		/// </summary>
		public DatabaseBlobs DatabaseBlobs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _databaseBlobs;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_databaseBlobs = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ServerProperties()
		{
		}
	}

	/// <summary>
	/// Version split into two int parts, VersionMS and VersionLS, both 0 by default, plus a
	/// free-form PatchVersion string.
	/// </summary>
	public class ServerVersion
	{
		private int _versionMS;
		private int _versionLS;

		public int VersionMS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _versionMS;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_versionMS = value;
			}
		}

		public int VersionLS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _versionLS;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_versionLS = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ServerVersion()
		{
		}

		/// <summary>
		/// Declared as a public field rather than a property, so it has no accessor methods and no
		/// NoInlining marking; it is null until assigned.
		/// </summary>
		public string PatchVersion;
	}
}
