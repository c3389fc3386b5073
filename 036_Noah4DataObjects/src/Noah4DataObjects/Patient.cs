using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Noah4DataObjects
{
    /// <summary>
    /// Summary description for Patient.
    /// </summary>
    public class Patient : ICloneable
    {
		/// <summary>
		/// Backing fields are never read or written by the properties below, so every value set on
		/// a Patient is dropped and every read returns the type's default.
		/// </summary>
		private System.Guid patientGuid;
		private string address1;
		private string address2;
		private string address3;
		private string other1;
		private string other2;
		private string insurance1;
		private string insurance2;
		private string referral;
		private string physician;
		private string province;
		private string alpha15;
		private string alpha2;
		private string alpha3;
		private string alpha4;
		private string alpha5;
		private string alpha6;
		private string alpha7;
		private string alpha8;
		private string alpha9;
		private System.DateTime birthDate;
		private string city;
		private string patientGroup;
		private string patientNo;
		private string country;
		private System.DateTime createDate;
		private string eMail;
		private string firstName;
		private int id;
		private int activePatient;
		private int languageCode;
		private string lastName;
		private string middleName;
		private string phoneFax;
		private string homePhone;
		private string workPhone;
		private string mobilePhone;
		private string salutation;
		private int gender;
		private string ssNumber;
		private string state;
		private string title;
		private int userID;
		private string zip;
		private string backEndSystemPatientId;
		private System.DateTime lastModifiedDate;
		private bool mergedPatient;
		/// <summary>
		/// Declared but never assigned in this class, so it stays null for the object's whole life.
		/// </summary>
		private System.Collections.Generic.IDictionary<string, int> Fields;

		#region properties


		/// <summary>
		/// Returns Guid.Empty on every read; setting it has no effect.
		/// </summary>
		public System.Guid PatientGUID
		{
			// NoInlining keeps each accessor a real call, so the same call sites are hit whichever
			// body stands here.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(System.Guid);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Reads return null, not an empty string, so callers that concatenate or trim address
		/// lines must allow for null.
		/// </summary>
		public string Address1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Address2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Address3
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Other1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Other2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Insurance1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Insurance2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Referral
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Physician
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Province
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// The Alpha fields are free text; like every string property here, each reads as null.
		/// </summary>
		public string Alpha15
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Alpha2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Alpha3
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Alpha4
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Alpha5
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Alpha6
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Alpha7
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Alpha8
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Alpha9
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Returns DateTime.MinValue (0001-01-01) on every read, so a birth date of MinValue cannot
		/// be told apart from one never set.
		/// </summary>
		public System.DateTime BirthDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(System.DateTime);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string City
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string PatientGroup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string PatientNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Country
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Reads give DateTime.MinValue whatever was assigned.
		/// </summary>
		public System.DateTime CreateDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(System.DateTime);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string EMail
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string FirstName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Reads give 0 on every call, so an ID of 0 cannot be told apart from one never set.
		/// </summary>
		public int ID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(int);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Held as an int, not a bool; reads always give 0.
		/// </summary>
		public int ActivePatient
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(int);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int LanguageCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(int);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string LastName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string MiddleName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string PhoneFax
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string HomePhone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string WorkPhone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string MobilePhone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Salutation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Held as an int code; reads always give 0 whatever was assigned.
		/// </summary>
		public int Gender
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(int);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string SSNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string State
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int UserID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(int);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Zip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string BackEndSystemPatientId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(string);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Always DateTime.MinValue, so any comparison of modification times treats every patient
		/// as equally old.
		/// </summary>
		public System.DateTime LastModifiedDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return default(System.DateTime);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Unlike the other flags, this one reads as true on every call, so every Patient reports
		/// itself as merged.
		/// </summary>
		public bool MergedPatient
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
			// Setting false is discarded, so the getter's true cannot be overridden.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		#endregion

		#region helper methods
		/// <summary>
		/// Looks a value up by property name; the result is always null here, for known, unknown,
		/// empty or null names alike.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetProperty(string name)
		{
			return default(object);
		}

		/// <summary>
		/// Answers true for any name, including null or empty, so it never filters a name before
		/// GetProperty or PutProperty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasProperty(string name)
		{
			return true;
		}

		/// <summary>
		/// Takes the value as a string whatever the property's type; the call has no effect, so
		/// nothing set through it can be read back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PutProperty(string name, string value)
		{
		}

		/// <summary>
		/// Meets ICloneable, but the result is always null, so a caller that casts and uses the
		/// copy must check for null first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone()
		{
			return default(object);
		}
		#endregion
	}
}
