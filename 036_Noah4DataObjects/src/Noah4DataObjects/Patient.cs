/*
 * Holds one patient record as a flat set of fields, each read and written through its own
 * property, and adds access by name on top of them. GetProperty, HasProperty and PutProperty all
 * resolve a name through FindProperty, which uses reflection over the public instance properties
 * and ignores case, so a caller can move values in and out by field name without knowing the type.
 * PutProperty takes every value as text and converts it to the property's own type, so string data
 * can be loaded one field at a time. Clone returns a member-by-member copy. No code here checks
 * one field against another; every value is stored as given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Noah4DataObjects
{
    /// <summary>
    /// Summary description for Patient.
    /// </summary>
    public class Patient : ICloneable
    {
		/// <summary>
		/// Guid.Empty until set; PutProperty fills it by parsing text, so the text must be a valid
		/// Guid form.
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
		/// <summary>
		/// Like birthDate, createDate and lastModifiedDate stay DateTime.MinValue until set; no
		/// code here stamps them when a record is made or changed.
		/// </summary>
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
		/// <summary>
		/// False until set; PutProperty converts text for it with Boolean parsing, so "true" or
		/// "False" work but "1" throws FormatException.
		/// </summary>
		private bool mergedPatient;
		private System.Collections.Generic.IDictionary<string, int> Fields;

		#region properties


		public System.Guid PatientGUID
		{
			// NoInlining on each accessor, here and below, stops the JIT from inlining it, so
			// every property read or write stays a real method call.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return patientGuid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				patientGuid = value;
			}
		}

		/// <summary>
		/// Reads return null until set, not an empty string, so callers that concatenate or trim
		/// address lines must allow for null.
		/// </summary>
		public string Address1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return address1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				address1 = value;
			}
		}

		public string Address2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return address2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				address2 = value;
			}
		}

		public string Address3
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return address3;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				address3 = value;
			}
		}

		public string Other1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return other1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				other1 = value;
			}
		}

		public string Other2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return other2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				other2 = value;
			}
		}

		public string Insurance1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return insurance1;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				insurance1 = value;
			}
		}

		public string Insurance2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return insurance2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				insurance2 = value;
			}
		}

		public string Referral
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return referral;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				referral = value;
			}
		}

		public string Physician
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return physician;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				physician = value;
			}
		}

		public string Province
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return province;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				province = value;
			}
		}

		/// <summary>
		/// The Alpha fields are free text; like every string property here, each is null until set.
		/// </summary>
		public string Alpha15
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return alpha15;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alpha15 = value;
			}
		}

		public string Alpha2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return alpha2;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alpha2 = value;
			}
		}

		public string Alpha3
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return alpha3;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alpha3 = value;
			}
		}

		public string Alpha4
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return alpha4;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alpha4 = value;
			}
		}

		public string Alpha5
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return alpha5;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alpha5 = value;
			}
		}

		public string Alpha6
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return alpha6;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alpha6 = value;
			}
		}

		public string Alpha7
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return alpha7;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alpha7 = value;
			}
		}

		public string Alpha8
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return alpha8;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alpha8 = value;
			}
		}

		public string Alpha9
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return alpha9;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alpha9 = value;
			}
		}

		/// <summary>
		/// DateTime.MinValue (0001-01-01) until set, so a birth date of MinValue cannot
		/// be told apart from one never set.
		/// </summary>
		public System.DateTime BirthDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return birthDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				birthDate = value;
			}
		}

		public string City
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return city;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				city = value;
			}
		}

		public string PatientGroup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return patientGroup;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				patientGroup = value;
			}
		}

		public string PatientNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return patientNo;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				patientNo = value;
			}
		}

		public string Country
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return country;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				country = value;
			}
		}

		public System.DateTime CreateDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return createDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				createDate = value;
			}
		}

		public string EMail
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return eMail;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				eMail = value;
			}
		}

		public string FirstName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return firstName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				firstName = value;
			}
		}

		/// <summary>
		/// 0 until set, so an ID of 0 cannot be told apart from one never set.
		/// </summary>
		public int ID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return id;
			}
			// Any int is stored as given. PutProperty("id", "42") reaches this setter because the
			// lookup ignores case, and text outside the int range, such as "3000000000", throws
			// OverflowException during conversion.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				id = value;
			}
		}

		/// <summary>
		/// Held as an int, not a bool.
		/// </summary>
		public int ActivePatient
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return activePatient;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Any int is accepted, so text given to PutProperty for this property must be a
				// number; "true" throws FormatException.
				activePatient = value;
			}
		}

		public int LanguageCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return languageCode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				languageCode = value;
			}
		}

		public string LastName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return lastName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				lastName = value;
			}
		}

		public string MiddleName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return middleName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				middleName = value;
			}
		}

		public string PhoneFax
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return phoneFax;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				phoneFax = value;
			}
		}

		public string HomePhone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return homePhone;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				homePhone = value;
			}
		}

		public string WorkPhone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return workPhone;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				workPhone = value;
			}
		}

		public string MobilePhone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mobilePhone;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mobilePhone = value;
			}
		}

		public string Salutation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return salutation;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				salutation = value;
			}
		}

		/// <summary>
		/// Held as an int code.
		/// </summary>
		public int Gender
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return gender;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gender = value;
			}
		}

		public string SSNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ssNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ssNumber = value;
			}
		}

		public string State
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return state;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				state = value;
			}
		}

		public string Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return title;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				title = value;
			}
		}

		public int UserID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return userID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				userID = value;
			}
		}

		public string Zip
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return zip;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				zip = value;
			}
		}

		public string BackEndSystemPatientId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return backEndSystemPatientId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				backEndSystemPatientId = value;
			}
		}

		public System.DateTime LastModifiedDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return lastModifiedDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				lastModifiedDate = value;
			}
		}

		public bool MergedPatient
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mergedPatient;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mergedPatient = value;
			}
		}
		#endregion

		#region helper methods
		/// <summary>
		/// Finds a property above by name, ignoring case; null for an unknown, empty or null name.
		/// </summary>
		private static PropertyInfo FindProperty(string name)
		{
			// IgnoreCase lets "lastname" or "LASTNAME" find LastName. The null-or-empty check
			// returns null before reflection runs, because Type.GetProperty would throw
			// ArgumentNullException on a null name.
			return string.IsNullOrEmpty(name) ? null : typeof(Patient).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
		}

		/// <summary>
		/// Looks a value up by property name; null for an unknown, empty or null name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetProperty(string name)
		{
			// A found property is read through its getter, and value types come back boxed, for
			// example Gender as a boxed int.
			PropertyInfo property = FindProperty(name);
			// An unset string property also yields null, so a null result does not by itself mean
			// the name is unknown; HasProperty tells the two cases apart.
			return property == null ? null : property.GetValue(this, null);
		}

		/// <summary>
		/// True when the name, ignoring case, is one of the properties above.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasProperty(string name)
		{
			// Uses the same lookup as GetProperty and PutProperty, so any name accepted here is
			// accepted by them; it only checks the name and never reads a value.
			return FindProperty(name) != null;
		}

		/// <summary>
		/// Takes the value as a string whatever the property's type and converts it with the
		/// invariant culture; an unknown name is ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PutProperty(string name, string value)
		{
			// The lookup runs first, so an unknown, null or empty name returns before any
			// conversion and its value is never parsed.
			PropertyInfo property = FindProperty(name);
			if (property == null)
				return;
			// Strings are stored as given, null included. Guid goes through its constructor
			// because Convert.ChangeType cannot produce a Guid; a null value then throws
			// ArgumentNullException and a malformed one throws FormatException. Other types use
			// ChangeType with the invariant culture, so PutProperty("BirthDate", "01/02/2000")
			// sets 2 January 2000 on any machine and PutProperty("Gender", "1") sets 1. An empty
			// string for an int throws FormatException, and a null value for any value type throws
			// InvalidCastException.
			if (property.PropertyType == typeof(string))
				property.SetValue(this, value, null);
			else if (property.PropertyType == typeof(System.Guid))
				property.SetValue(this, new System.Guid(value), null);
			else
				property.SetValue(this, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture), null);
		}

		/// <summary>
		/// Meets ICloneable with a shallow copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone()
		{
			// MemberwiseClone copies every field into a new Patient. Each property's field holds a
			// value type or an immutable string, so setting a property on the copy leaves the
			// original unchanged.
			return MemberwiseClone();
		}
		#endregion
	}
}
